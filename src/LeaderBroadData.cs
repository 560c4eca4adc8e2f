/*
 * Network message with leaderboard names and scores plus six ints, including time left, rank and
 * player counts. Names and scores travel as two separate arrays through generated helpers, and
 * then the ints follow as packed uints.
 */
using UnityEngine.Networking;

class LeaderBroadData : MessageBase
{
    public static short MsgId = 2009;
    public string[] leaderBoardName;
    public uint[] leaderBoardScore;
    public int fps;
    public int TimeLeft;
    public int myRanking;
    public int myScore;
    public int playerNumber;
    public int watcherNumber;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteArrayString_None(writer, leaderBoardName);
        Unity.GeneratedNetworkCode._WriteArrayUInt32_None(writer, leaderBoardScore);
        writer.WritePackedUInt32((uint)fps);
        writer.WritePackedUInt32((uint)TimeLeft);
        writer.WritePackedUInt32((uint)myRanking);
        writer.WritePackedUInt32((uint)myScore);
        writer.WritePackedUInt32((uint)playerNumber);
        writer.WritePackedUInt32((uint)watcherNumber);
    }

    /// <summary>
    /// Reads the arrays first, names before scores, and then the six ints exactly as Serialize
    /// wrote them.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        leaderBoardName = Unity.GeneratedNetworkCode._ReadArrayString_None(reader);
        leaderBoardScore = Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader);
        fps = (int)reader.ReadPackedUInt32();
        TimeLeft = (int)reader.ReadPackedUInt32();
        myRanking = (int)reader.ReadPackedUInt32();
        myScore = (int)reader.ReadPackedUInt32();
        playerNumber = (int)reader.ReadPackedUInt32();
        watcherNumber = (int)reader.ReadPackedUInt32();
    }

}
