/*
 * Mail body from action 1012; Rewards has integer keys, which JSON carries as object property
 * names.
 */
using System;
using System.Collections.Generic;

namespace EVVONEX.Protocol
{
    public class P_MailContent
    {
        public String MailId { get; set; }
        public String MailContent { get; set; }
        public Dictionary<Int32, Int32> Rewards { get; set; }
        public Int32 Coin{get;set;}
        public Int32 Diamond{get;set;}
    }
}
