/*
 * Watcher entry in Action1103's playerList; numeric fields start at 0, so absent JSON keys read as
 * 0.
 */
namespace EVVONEX.Protocol
{
	public class WatchUser
	{
		public int userid = 0;
		public int sex = 0;					//性别
		public string name;		//昵称
		public string icon;		//头像
		public int iconIndex = 0;			//头像索引
		public int matchScore = 0;			//匹配分数
		public int LvNum = 0;
		public int roomType = 0;
		public int watchNum = 0;

        public WatchUser()
        {
        }

	}
}
