/*
 * Reuses ActionParam as the return type of GetResponseData and passes both constructors straight
 * through.
 */
namespace EVVONEX.Protocol.Client
{
    public class ActionResult : ActionParam
    {
        public ActionResult()
            : base()
        { }

        public ActionResult(object value) : base(value)
        { }
    }
}
