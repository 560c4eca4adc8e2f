/*
 * Wraps a response body; readString returns the whole text unchanged.
 */
namespace EVVONEX.Protocol.Client
{
    /// <summary>
    /// 应答包：应答体为动作的 JSON 文本
    /// </summary>
    public class NetReader
    {
        private string m_Body;

        public NetReader(string body)
        {
            m_Body = body;
        }

        public string readString()
        {
            return m_Body;
        }
    }
}
