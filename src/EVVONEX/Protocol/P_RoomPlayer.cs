/*
 * One entry of P_RoomInfo.ranking, filled by Json.NET from its public fields.
 */
namespace EVVONEX.Protocol
{
	public class P_RoomPlayer
	{
		public int roomId;
		public int roomType;
		public int watchNum;
		public string name; 	//玩家名字
		public int userid;		//玩家uid

        public P_RoomPlayer()
        {
        }

	}
}
