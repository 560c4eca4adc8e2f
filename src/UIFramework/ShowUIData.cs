/*
 * Untyped payload holders: ShowUIData is handed to a UI when UIManager shows it, CallbackData
 * pairs a UIId with data.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

namespace UIFramework
{
    /// <summary>
    /// 展示UI数据
    /// </summary>
    public class ShowUIData
    {
        public object m_Data;
    }

    /// <summary>
    /// 回调数据
    /// </summary>
    public class CallbackData
    {
        public UIId m_UIId;
        public object m_Data;
    }
}
