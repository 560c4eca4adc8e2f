#region
using UnityEngine;
#endregion

namespace UIFramework
{
    /// <summary>
    /// UI 子界面，唯一功能就是带有 Awake Start 方法
    /// </summary>
	public class UISubBase : UICeil
    {
        public UICeil m_ParentUI;

        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
        }
    }
}
