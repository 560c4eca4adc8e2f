// Stand-in for the room manager (the lobby side that room servers report to, at the game service's address): a room
// joins the lobby (Action2100) and a player's status in a room is reported to it (Action2101).
using System.Collections.Generic;
using EVVONEX.Protocol;
using Newtonsoft.Json;

namespace Servers
{
    public class RoomManager
    {
        private ServerSettings m_Settings;
        private Dictionary<int, P_RoomInfo> m_Rooms = new Dictionary<int, P_RoomInfo>();
        private int m_NextRoomId = 1;

        /// <summary>
        /// the last status reported for each player (PlayerStatus of Action2101)
        /// </summary>
        public Dictionary<int, int> PlayerStatus = new Dictionary<int, int>();

        public RoomManager(ServerSettings settings)
        {
            m_Settings = settings;
        }

        /// <summary>
        /// the reply to 2100 or 2101, or null for another action; called under the state's lock
        /// </summary>
        public object Answer(int actionId, string arg)
        {
            if (actionId == 2100)
            {
                Action2100.Action2100_RequestContent req = string.IsNullOrEmpty(arg) ? null : JsonConvert.DeserializeObject<Action2100.Action2100_RequestContent>(arg);
                int roomId = req != null && req.RoomId > 0 ? req.RoomId : m_NextRoomId++;
                P_RoomInfo room;
                if (!m_Rooms.TryGetValue(roomId, out room))
                {
                    room = new P_RoomInfo();
                    room.RoomId = roomId;
                    room.Pid = req == null ? 0 : req.PId;
                    room.Point = m_Settings.Host;
                    room.Port = m_Settings.RoomPort;
                    m_Rooms[roomId] = room;
                }
                Action2100.Action2100_ResponseContent rsp = new Action2100.Action2100_ResponseContent();
                rsp.RoomInfo = room;
                return rsp;
            }
            if (actionId == 2101)
            {
                Action2101.Action2101_RequestContent req = string.IsNullOrEmpty(arg) ? null : JsonConvert.DeserializeObject<Action2101.Action2101_RequestContent>(arg);
                if (req != null)
                {
                    PlayerStatus[req.PlayerId] = req.PlayerStatus;
                }
                return new Action2101.Action2101_ResponseContent();
            }
            return null;
        }
    }
}
