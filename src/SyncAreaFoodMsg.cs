/*
 * Network message with an int array and an instance id; the array goes through a generated helper,
 * and both methods keep the same order.
 */
using UnityEngine.Networking;

class SyncAreaFoodMsg : MessageBase
{
    public static short MsgId = 2002;
    public int[] foodsInfo;
    public NetworkInstanceId netId;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, foodsInfo);
        writer.Write(netId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        foodsInfo = Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader);
        netId = reader.ReadNetworkId();
    }

}
