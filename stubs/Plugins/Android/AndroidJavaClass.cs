// Stand-in for Unity's Java class handle: UnityPlayer.currentActivity is the phone's activity.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        internal override object GetStaticField(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return UnityPlayerActivity.current;
            }
            return base.GetStaticField(fieldName);
        }
    }
}
