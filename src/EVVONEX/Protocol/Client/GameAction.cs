/*
 * Base of every protocol action. BuildPackage writes the action id and then the subclass's
 * parameters into the shared NetWriter and returns the signed parameter bytes. Decode hands a
 * response body to the subclass, after which GetResponseData gives the result.
 */
namespace EVVONEX.Protocol.Client
{
    public abstract class GameAction
    {
        private int m_ActionId;

        protected GameAction(int actionId)
        {
            m_ActionId = actionId;
        }

        public int ActionId
        {
            get { return m_ActionId; }
        }

        protected abstract void SendParameter(NetWriter writer);

        protected abstract void DecodePackage(NetReader reader);

        public abstract ActionResult GetResponseData();

        /// <summary>
        /// 请求参数串：ActionId 与动作自己的参数
        /// </summary>
        internal byte[] BuildPackage()
        {
            NetWriter writer = NetWriter.Instance;
            // The writer is a single shared instance, so its list is cleared before and after use
            // to keep parameters from leaking between actions.
            NetWriter.resetData();
            writer.writeInt32("ActionId", m_ActionId);
            SendParameter(writer);
            byte[] data = writer.PostData();
            NetWriter.resetData();
            return data;
        }

        internal void Decode(string body)
        {
            DecodePackage(new NetReader(body));
        }
    }
}
