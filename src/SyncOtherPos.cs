/*
 * Carries ids and 2D positions of other players; Ids and Pos go out as two separate arrays with
 * their own lengths, so the 10-slot defaults are replaced by whatever sizes the sender wrote.
 */
using Game;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

public class SyncOtherPos : MessageBase
{
    public static short MsgId = 2025;

    public int[] Ids = new int[10];

    public Vector2[] Pos = new Vector2[10];

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteArrayInt32_None(writer, Ids);
        GeneratedNetworkCode._WriteArrayVector2_None(writer, Pos);
    }

    public override void Deserialize(NetworkReader reader)
    {
        Ids = GeneratedNetworkCode._ReadArrayInt32_None(reader);
        Pos = GeneratedNetworkCode._ReadArrayVector2_None(reader);
    }
}
