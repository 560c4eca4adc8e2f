/*
 * Draws an IMGUI test panel whose buttons send account and room requests and log the replies.
 * Registration runs a local coroutine that builds a NetWriter query and sends it as a GET. Hall
 * login goes through the BaseHttp component, and its callback NotifyFunC stores the returned
 * token. The game-server login button sends that token with the typed user name, so hall login has
 * to succeed first unless a token is typed in by hand. Room buttons build Action2100 or Action2101
 * requests and send them through ProtocolManager to the RoomManager endpoint.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EVVONEX.Protocol;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;

public class LoginScene : MonoBehaviour
{

    /// <summary>
    /// Has to be assigned in the Inspector; the hall and game-server login buttons call through it.
    /// </summary>
    public BaseHttp http;

    private int RoomProt;

    private int gameId = 10;

    /// <summary>
    /// GsLogin takes serverUrl as its target, while serverHttpUrl is the target of the Action1101
    /// request.
    /// </summary>
    public string serverUrl = "http://127.0.0.1:9001/Service.aspx";

	public string serverHttpUrl = "http://127.0.0.1:9001/Service.aspx";
    private string editUsername = "mx004";

    private string editPassword = "zxccxz";

    private string roleName = "mmmmm";

	/// <summary>
	/// NotifyFunC fills this after a successful hall login, and the user can also edit it in a
	/// field of up to 40 characters; GsLogin then sends it.
	/// </summary>
	private string token =string.Empty;


    /// <summary>
    /// A host:port target that every ProtocolManager.Send call in OnGUI uses.
    /// </summary>
    private string RoomManager = "192.168.1.111:10010";

    private string RoomIP = string.Empty;

    void Start()
    {
    }

    /// <summary>
    /// 登陆回调
    /// </summary>

    public void NotifyFunC(bool ret, BaseRsp rsp)
    {
        Debug.Log(ret);

        // BaseHttp passes true only when the reply parsed and StateCode is 0, so rsp is non-null
        // here; on failure the previous token is kept.
        if (ret)
        {
            token = rsp.Data.Token;
        }
    }

    public void NotifyFuncSL(bool ret, BaseServerListRsp rsp) {
     Debug.Log(ret);
    }

    /// <summary>
    /// Works like BaseHttp's registration but with a fixed endpoint, an empty MD5 key and no
    /// callback. resetData runs after PostData so that the next request starts with no leftover
    /// fields.
    /// </summary>
    IEnumerator DoRegist(string name,string pwd) 
    {
        NetWriter.SetUrl("http://192.168.1.111:8801/default.ashx", ResponseContentType.Json, true);
        NetWriter.SetMd5Key(string.Empty);
        NetWriter.Instance.writeString("MobileType", "1");
        NetWriter.Instance.writeString("Handler", "Regist");
        NetWriter.Instance.writeString("Pid", name);
        NetWriter.Instance.writeString("Pwd", pwd);
        NetWriter.Instance.writeString("IsCustom", "True");
        var data = NetWriter.Instance.PostData();
        var query = System.Text.Encoding.ASCII.GetString(data);
        NetWriter.resetData();

        WWW www = new WWW("http://192.168.1.111:8801/default.ashx" + "?" + query);
        yield return www;

        Debug.Log("[注册结果] " + www.text);

        // This call has no JsonException catch, so a body that can't be parsed throws and ends the
        // coroutine.
        var rsp = JsonConvert.DeserializeObject<BaseRsp>(www.text);
        if (rsp != null && rsp.StateCode == 0)
        {
      
        }
        
    }


    /// <summary>
    /// Unity can call OnGUI several times per frame. The fields are read back into their variables
    /// on every call, so edits persist.
    /// </summary>
    void OnGUI()
    {
        // A second area starting at y 35 follows later and lays the second button row out under
        // this one.
        GUILayout.BeginArea(new Rect(10, 10, 800, 480));
        GUILayout.BeginHorizontal();





        editUsername = GUI.TextField(new Rect(60, 65, 200, 30), editUsername, 15);
        editPassword = GUI.PasswordField(new Rect(60, 105, 200, 30), editPassword, '*', 15);
        roleName = GUI.TextField(new Rect(60, 185, 200, 30), roleName, 15);
        token = GUI.TextField(new Rect(60, 225, 200, 30), token, 40);
      


  
        if (GUILayout.Button("注册"))
        {
            StartCoroutine(DoRegist(editUsername, editPassword));
				
        }


        GUILayout.Space(20);

        if (GUILayout.Button("登录大厅"))
        {
			// Passes an empty platform, so BaseHttp writes RetailID as "000" + "" = "000".
			http.AccountLogin(editUsername, editPassword, new BaseHttp.NotifyFun(NotifyFunC),string.Empty,0,string.Empty,string.Empty);
        }

        GUILayout.Space(20);
        if (GUILayout.Button("登录游戏服务器"))
        {
            // Sends whatever token holds at that moment, which is empty or typed-in text until a
            // hall login succeeds.
            http.GsLogin(serverUrl, editUsername, token, OnLoginAddCallback);
				
        }



        GUILayout.Space(20);

        if (GUILayout.Button("房间状态列表"))
        {
                // Sent with no player fields set; this button and the next both route replies to
                // OnRoomStartCallback.
                Action2101 request = new Action2101();
                ProtocolManager.Send(RoomManager, request, OnRoomStartCallback);
		}

        GUILayout.Space(20);
        if (GUILayout.Button("房间接入大厅"))
        {
            Action2100 request = new Action2100();
            ProtocolManager.Send(RoomManager, request, OnRoomStartCallback);



        }

        GUILayout.Space(20);

        if (GUILayout.Button("同步房间信息到大厅"))
        {}



        GUILayout.EndHorizontal();
        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(0, 35, 800, 480));

        GUILayout.BeginHorizontal();



        GUILayout.Space(20);

        if (GUILayout.Button("向大厅查询玩家数据"))
        {}

        GUILayout.Space(20);

        if (GUILayout.Button("客户端获得分配的房间服务器"))
        {
            EVVONEX.Protocol.Action1101 request = new Action1101();
            ProtocolManager.HttpPackageRequest(serverHttpUrl, request, OnGetRoomAddrCallback);
        }

		 
        GUILayout.Space(20);

        if (GUILayout.Button("玩家进入房间"))
        {
                // All four player buttons send Action2101 for player 1001 and differ only in
                // PlayerStatus: 1 enter, 2 leave, 3 death, 4 respawn, following their labels.
                Action2101 request = new Action2101();
                request.RequestContent.PlayerId = 1001;
                request.RequestContent.PlayerStatus = 1;
                ProtocolManager.Send(RoomManager, request, OnEnterRoomStartCallback);
        }
        GUILayout.Space(20);
        if (GUILayout.Button("玩家离开房间"))
        {
                Action2101 request = new Action2101();
                request.RequestContent.PlayerId = 1001;
                request.RequestContent.PlayerStatus = 2;
                ProtocolManager.Send(RoomManager, request, OnLeaveRoomStartCallback);
        }
        GUILayout.Space(20);

        if (GUILayout.Button("玩家死亡"))
        {
                Action2101 request = new Action2101();
                request.RequestContent.PlayerId = 1001;
                request.RequestContent.PlayerStatus = 3;
                ProtocolManager.Send(RoomManager, request, OnRoomStartCallback);
        }
        GUILayout.Space(20);

        if (GUILayout.Button("玩家重生"))
        {
                Action2101 request = new Action2101();
                request.RequestContent.PlayerId = 1001;
                request.RequestContent.PlayerStatus = 4;
                ProtocolManager.Send(RoomManager, request, OnRoomStartCallback);
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();








    }

    // 房间开始游戏
    private void OnRoomStartCallback(ActionResult actionResult)
    {

        // Reads every reply as Action2100 content, even for Action2101 requests, and logs only
        // when GetValue returns non-null.
        Action2100.Action2100_ResponseContent data = actionResult.GetValue<Action2100.Action2100_ResponseContent>();
        if (data != null)
        {
            Debug.Log("房间[" + data.RoomInfo.RoomId + "]接入大厅成功");
        }
    }
    /// <summary>
    /// 玩家进入房间
    /// </summary>
    private void OnEnterRoomStartCallback(ActionResult actionResult)
    {
        Debug.Log("进入房间成功");
    }
    /// <summary>
    /// 玩家离开房间
    /// </summary>
    private void OnLeaveRoomStartCallback(ActionResult actionResult)
    {
        Debug.Log("离开房间成功");
    }



    private void OnLoginAddCallback(ActionResult actionResult)
    {
        // Logs success or failure from the ret field of the Action1004 response.
        var data = actionResult.GetValue<Action1004.Action1004_ResponseContent>();
        Debug.Log("游戏服务器登录" + (data.ret ? "成功" : "失败"));
    }


	private void OnAddUnetRoomAddCallback(ActionResult actionResult)
	{




	}
	private void OnGetRoomAddrCallback(ActionResult actionResult)
	{



	}

}
