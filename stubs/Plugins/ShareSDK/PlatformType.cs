// Stand-in for ShareSDK's platform list: the platforms the game names, with ShareSDK's platform ids.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        SinaWeibo = 1,
        QZone = 6,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24
    }
}
