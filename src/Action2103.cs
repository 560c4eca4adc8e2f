/*
 * Holds a five-slot teamPlayers array, all zeros at first. It writes no parameters and reads no
 * reply. GetResponseData returns the request object itself, so the caller gets back whatever was
 * put in teamPlayers.
 */
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

public class Action2103 : GameAction
{
	///请求(本房间所有的玩家都已经加载完成，开始游戏)
	public class Action2103_RequestContent
	{
		public int[] teamPlayers = new int[5];
	}

	///响应
	public class Action2103_ResponseContent
	{
	}

	private Action2103_RequestContent _RequestContent;
	
    public Action2103():base(2103)
    {
		_RequestContent = new Action2103_RequestContent();
    }
	
	public Action2103_RequestContent RequestContent
	{
		get { return _RequestContent; }
	}
	
    protected override void SendParameter(NetWriter writer)
    {
    }
    
    protected override void DecodePackage(NetReader reader)
    {
    }

    public override ActionResult GetResponseData()
    {
        return new ActionResult(RequestContent);
    }
}
