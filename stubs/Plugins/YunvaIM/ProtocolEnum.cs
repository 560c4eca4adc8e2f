// Stand-in for the Yunva IM SDK's protocol ids: the notifications the game listens to.
namespace YunvaIM
{
    public enum ProtocolEnum
    {
        IM_CHANNEL_MESSAGE_NOTIFY
    }
}
