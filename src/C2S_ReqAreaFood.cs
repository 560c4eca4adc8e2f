/*
 * Network message carrying one NetworkInstanceId, written with Write and read back with
 * ReadNetworkId.
 */
using UnityEngine.Networking;

public class C2S_ReqAreaFood : MessageBase
{
	public static short MsgId = 1003;
	public NetworkInstanceId netId;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(netId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        netId = reader.ReadNetworkId();
    }
}
