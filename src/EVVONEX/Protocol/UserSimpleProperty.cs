/*
 * Coin, diamond and match-score totals carried in Action1025's property.
 */
namespace EVVONEX.Protocol
{
	public class UserSimpleProperty
	{
		public int Coin = 0;
		public int Diamonds = 0;
		public int MatchScore = 0;

        public UserSimpleProperty()
        {
        }

	}
}
