#region
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace UIFramework
{
    /// <summary>
    /// UI上的所有界面数据都应该继承自这个脚本
    /// </summary>
    public class UICeil : MonoBehaviour
    {
    }
}
