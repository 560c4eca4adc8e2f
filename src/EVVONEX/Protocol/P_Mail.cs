/*
 * Mail header parsed from replies: action 1011 returns a list of these, and action 1012 returns
 * one in MailTitle.
 */
using System;

namespace EVVONEX.Protocol
{
    public class P_Mail
    {
        public String MailId { get; set; }
        public String MailTitle { get; set; }
        public String From { get; set; }
        public DateTime CreateTime { get; set; }
        public Int32 MailType { get; set; }
        public Boolean IsReaded { get; set; }
        public Boolean IsReceived { get; set; }
    }
}
