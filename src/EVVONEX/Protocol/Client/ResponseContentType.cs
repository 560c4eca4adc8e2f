/*
 * Response formats a request can name; only JSON exists.
 */
namespace EVVONEX.Protocol.Client
{
    public enum ResponseContentType
    {
        Json,
    }
}
