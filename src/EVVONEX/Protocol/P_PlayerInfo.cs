/*
 * Stores a player id, skin id, a highest value, kill and killed counts and a room id as six ints.
 * Each is a public property over a private field with no checks, so any int, negative included, is
 * accepted.
 */
namespace EVVONEX.Protocol
{
	public class P_PlayerInfo
	{
        public P_PlayerInfo()
        {
        }
        /// <summary>
        /// These fields are reached only through the properties below, so JSON keys follow the
        /// property names.
        /// </summary>
        private int _PlayerId;
        private int _SkinId;
        private int _Highest;
        private int _Kill;
        private int _Killed;
        private int _RoomId;

        public int PlayerId
        {
            get { return _PlayerId; }
            set { _PlayerId = value; }
        }
        public int SkinId
        {
            get { return _SkinId; }
            set { _SkinId = value; }
        }
        public int Highest
            {
                get { return _Highest; }
                set { _Highest = value; }
            }
        public int Kill
            {
                get { return _Kill; }
                set { _Kill = value; }
        }
        public int Killed
            {
                get { return _Killed; }
                set { _Killed = value; }
        }
        public int RoomId
        {
            get { return _RoomId; }
            set { _RoomId = value; }
        }
    }
}
