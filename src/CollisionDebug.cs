/*
 * Sends one int array for collision debugging; the 1024-slot default is only a starting value,
 * since Deserialize replaces it with an array of whatever length arrived.
 */
using Game;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

internal class CollisionDebug : MessageBase
{
    public static short MsgId = 2014;

    public int[] CollisonInfos = new int[1024];

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteArrayInt32_None(writer, CollisonInfos);
    }

    public override void Deserialize(NetworkReader reader)
    {
        CollisonInfos = GeneratedNetworkCode._ReadArrayInt32_None(reader);
    }
}
