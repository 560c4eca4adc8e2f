/*
 * Item buff record parsed from replies to actions 1015 and 1016 and 1017; EndTime comes from the
 * reply's date text.
 */
using System;

namespace EVVONEX.Protocol
{
    public class ItemBuff
    {
        public Int32 UserId { get; set; }
        public Int32 ItemId { get; set; }
        public Int32 ItemType { get; set; }
        public DateTime EndTime { get; set; }
        public Int32 ItemCount { get; set; }
        public Boolean IsInUse { get; set; }
    }
}
