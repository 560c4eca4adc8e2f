using System.Collections.Generic;

namespace EVVONEX.Protocol	
{	
	// Server：RoleList	
	public class P_RoleInfo
    {
		/// <summary>
        /// 角色ID	
        /// </summary>
        public int roleId;
		
		/// <summary>
        /// 昵称	
        /// </summary>
        public string name;
		
		/// <summary>	
        /// 头像标示列表
        /// </summary>	
        public List<int> skinList;
    };
	
	// Server：RoleList	
	public class P_RoleList
    {
		/// <summary>
        /// 返回码	
        /// </summary>
        public bool ret;
		
		/// <summary>	
        /// 角色列表信息
        /// </summary>	
        public List<P_RoleInfo> list;
		
		/// <summary>
        /// 会话ID	
        /// </summary>
        public string sid;
		
		/// <summary>
        /// 用户ID	
        /// </summary>
        public int uid;
    };
};
