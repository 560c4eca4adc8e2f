/*
 * One enemy entry of Action1024's EnemyList; absent JSON keys leave members at 0 or null.
 */
namespace EVVONEX.Protocol
{
	public class P_Enemy
	{
        public P_Enemy()
        {
        }
		public int Id {get;set;}
		public string RoleName {get;set;}
		public int Sex {get;set;}
		public int OnlineState {get;set;}
		public int Lvl {get;set;}
		public string HeadImg {get;set;}
		public int HeadImgIndex {get;set;}
		public int KillCount {get;set;}

	}
}
