/*
 * User summary in Action1210's list; fields map to JSON keys by name.
 */
namespace EVVONEX.Protocol
{
	public class SimpleUser
	{
		public int userid;
		public int sex;
		public string name;
		public string icon;
		public int iconIndex;
		public int matchScore;
		public int LvNum;	

        public SimpleUser()
        {
        }

	}
}
