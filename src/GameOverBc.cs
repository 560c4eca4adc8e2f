/*
 * Carries the end-of-match result from the server: a leaderboard as two arrays, the owner flags,
 * this player's rewards, score, rank and kills, the room type, the match score and the team.
 * Deserialize reads the fields in exactly the order Serialize writes them, so any field that is
 * added, removed or reordered must change both methods together.
 */
using Game;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

internal class GameOverBc : MessageBase
{
    /// <summary>
    /// Message id that selects the handler for this message; every message class here has its own
    /// id from 2013 to 2025.
    /// </summary>
    public static short MsgId = 2013;

    /// <summary>
    /// Names and scores travel as two separate arrays, each with its own length prefix.
    /// </summary>
    public string[] leaderBoardName;

    public uint[] leaderBoardScore;

    public string qzOwnerName;

    public bool isOwner;

    public int extAward;

    public int myScore;

    public int myRanking;

    public int exp;

    public int gold;

    public int killNum;

    public int room_type;

    public int matchScore;

    public string teamName;

    public bool shareAward;

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteArrayString_None(writer, leaderBoardName);
        GeneratedNetworkCode._WriteArrayUInt32_None(writer, leaderBoardScore);
        writer.Write(qzOwnerName);
        writer.Write(isOwner);
        // Ints go out as packed unsigned values and are cast back on read, so a negative value
        // round-trips: -1 becomes 4294967295 on the wire and -1 again after the cast.
        writer.WritePackedUInt32((uint)extAward);
        writer.WritePackedUInt32((uint)myScore);
        writer.WritePackedUInt32((uint)myRanking);
        writer.WritePackedUInt32((uint)exp);
        writer.WritePackedUInt32((uint)gold);
        writer.WritePackedUInt32((uint)killNum);
        writer.WritePackedUInt32((uint)room_type);
        writer.WritePackedUInt32((uint)matchScore);
        writer.Write(teamName);
        writer.Write(shareAward);
    }

    public override void Deserialize(NetworkReader reader)
    {
        leaderBoardName = GeneratedNetworkCode._ReadArrayString_None(reader);
        leaderBoardScore = GeneratedNetworkCode._ReadArrayUInt32_None(reader);
        qzOwnerName = reader.ReadString();
        isOwner = reader.ReadBoolean();
        extAward = (int)reader.ReadPackedUInt32();
        myScore = (int)reader.ReadPackedUInt32();
        myRanking = (int)reader.ReadPackedUInt32();
        exp = (int)reader.ReadPackedUInt32();
        gold = (int)reader.ReadPackedUInt32();
        killNum = (int)reader.ReadPackedUInt32();
        room_type = (int)reader.ReadPackedUInt32();
        matchScore = (int)reader.ReadPackedUInt32();
        teamName = reader.ReadString();
        shareAward = reader.ReadBoolean();
    }
}
