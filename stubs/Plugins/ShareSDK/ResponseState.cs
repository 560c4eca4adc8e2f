// Stand-in for ShareSDK's response states: the outcome an SDK handler is called with.
namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Success = 1,
        Fail = 2,
        Cancel = 3
    }
}
