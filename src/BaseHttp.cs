using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using EVVONEX.Protocol;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
#if UNITY_IOS
#endif
#if UNITY_ANDROID || UNITY_IPHONE
using UnityEngine.Networking;
#endif
 
public class BaseHttp  : MonoBehaviour
{
    //登录地址
    public static string urlAccount = Global.LoginServer;
	 
    //更新服务地址
    private static string checkUpdateServer = Global.CheckUpdateServer;

    private string urlDir = "http://localhost:2858/DirService.asmx/GetServerList";

    public string md5key = string.Empty;

    public delegate void NotifyFun(bool ret, BaseRsp rsp);

    public delegate void NotifyServerListFun(bool ret, BaseServerListRsp rsp);

    public void AccountRegister(string name, string pwd, NotifyFun func)
    {
        StartCoroutine(DoRegist(name, pwd, func));
    }

    public void AccountLogin(string name, string pwd, NotifyFun func,string platform,int sysType,string version,string token = "")
    {
        StartCoroutine(DoLogin(name, pwd, func,platform,sysType,version,token));
    }

    public void AccountQueryVersion(int sysType, string version, NotifyFun func)
    {
        StartCoroutine(DoQueryGameVersion(sysType, version, func));
    }

   public void GetServerListByGameId(int gameId, NotifyServerListFun func) {
    StartCoroutine(DoGetServerList( gameId,func));
   }

    public void GsLogin(string gs, string uname, string token, Action<EVVONEX.Protocol.Client.ActionResult> callback)
    {

            Action1004 request = new Action1004();
            request.RequestContent.pid = uname;
            request.RequestContent.token = token;
            ProtocolManager.HttpPackageRequest(gs, request, callback);
    }

    IEnumerator DoGetServerList(int gameId, NotifyServerListFun func) {
        NetWriter.SetUrl(urlDir, ResponseContentType.Json, true);
        var query = System.Text.Encoding.ASCII.GetString(NetWriter.Instance.PostData());

        NetWriter.resetData();

        WWWForm form = new WWWForm();
        form.AddField("gameID",gameId);

        WWW www = new WWW(urlDir,form);
        yield return www;

        string xmlstr = www.text;

        Debug.Log(xmlstr);

        XmlDocument xd = new XmlDocument();
        xd.XmlResolver = null;
        try
        {
            xd.LoadXml(xmlstr);
        }
        catch (XmlException)
        {
            func(false, null);
            yield break;
        }
        XmlNodeList list = xd.ChildNodes;
        List<ServerInfo> servers = new List<ServerInfo>();
        foreach (XmlNode cn in list)
        {
            XmlNodeList serverinfos = cn.ChildNodes;
            foreach (XmlNode serverNode in serverinfos)
            {
                XmlNodeList fieldNodes = serverNode.ChildNodes;

                    ServerInfo si = new ServerInfo();
                    foreach (XmlNode field in fieldNodes) {
                        if (field.Name.Equals("ID")) {
                            si.ID = int.Parse(field.InnerText);
                        }
                        if (field.Name.Equals("ServerName"))
                        {
                            si.ServerName = field.InnerText;
                        }
                        if (field.Name.Equals("ServerUrl"))
                        {
                            si.ServerUrl = field.InnerText;
                        }
                }
                servers.Add(si);
           }
          
        }

        func(true, new BaseServerListRsp() { ret = true,list = servers});
    }



    IEnumerator DoLogin(string name, string pwd, NotifyFun func, string platform, int sysType, string version, string token = "")
    {
        NetWriter.setSessionID(string.Empty);

        NetWriter.SetUrl(urlAccount, ResponseContentType.Json, true);
        NetWriter.SetMd5Key(md5key);
        NetWriter.Instance.writeString("MobileType", "1");
        NetWriter.Instance.writeString("Handler", "Login");
        NetWriter.Instance.writeString("Pid", name);
        NetWriter.Instance.writeString("Pwd", pwd);
        NetWriter.Instance.writeString("RetailID", "000" + platform);
        NetWriter.Instance.writeString("RetailUser", name);
        NetWriter.Instance.writeString("RetailToken", token);
        NetWriter.Instance.writeString("IsCustom", "True");
        var query = System.Text.Encoding.ASCII.GetString(NetWriter.Instance.PostData());



        NetWriter.resetData();
        CLogger.Log(string.Format("[DoLogin url ] = {0}", urlAccount), true);

       

        WWW www = new WWW(urlAccount + "?" + query);
        yield return www;

        Debug.Log("[登录结果] " + www.text);


        BaseRsp rsp = null;
        try
        {
            rsp = JsonConvert.DeserializeObject<BaseRsp>(www.text);
        }
        catch (JsonException)
        {
        }
        if (rsp != null && rsp.StateCode == 0)
        {
            func(true, rsp);
        }
        else
        {
            func(false, rsp);
        }
    }

    IEnumerator DoRegist(string name, string pwd, NotifyFun func) 
    {
        NetWriter.SetUrl(urlAccount,ResponseContentType.Json,true);
        NetWriter.SetMd5Key(md5key);
        NetWriter.Instance.writeString("MobileType", "1");
		NetWriter.Instance.writeString("Handler", "Regist");
        NetWriter.Instance.writeString("Pid", name);
        NetWriter.Instance.writeString("Pwd", pwd);
        NetWriter.Instance.writeString("IsCustom", "True");
        var query = System.Text.Encoding.ASCII.GetString(NetWriter.Instance.PostData());
        NetWriter.resetData();

        WWW www = new WWW(urlAccount + "?" + query);
        yield return www;

        Debug.Log("[注册结果] " + www.text);

        BaseRsp rsp = null;
        try
        {
            rsp = JsonConvert.DeserializeObject<BaseRsp>(www.text);
        }
        catch (JsonException)
        {
        }
        if (rsp != null && rsp.StateCode == 0)
        {
            func(true,rsp);        
        }
        else
        {
            func(false, null); 
        }
    }

    IEnumerator DoQueryGameVersion(int sysType,string clientVersion, NotifyFun func)
    {
        NetWriter.setSessionID(string.Empty);

        NetWriter.SetUrl(checkUpdateServer, ResponseContentType.Json, true);
        NetWriter.SetMd5Key(md5key);
        NetWriter.Instance.writeString("Handler", "QueryGameVersion");
        NetWriter.Instance.writeInt32 ("SysType", sysType);
        NetWriter.Instance.writeString("ClientVersion", clientVersion);
        var query = System.Text.Encoding.ASCII.GetString(NetWriter.Instance.PostData());

        NetWriter.resetData();
        CLogger.Log(string.Format("[DoQueryGameVersion url ] = {0}?{1}", checkUpdateServer, query), true);

        WWW www = new WWW(checkUpdateServer + "?" + query);
        yield return www;

        Debug.Log("[版本查询结果] " + www.text);

        BaseRsp rsp = null;
        try
        {
            rsp = JsonConvert.DeserializeObject<BaseRsp>(www.text);
        }
        catch (JsonException)
        {
        }

        Debug.Log("rsp = " + rsp);

        if (rsp != null && rsp.StateCode == 0)
        {
            func(true, rsp);
        }
        else
        {
            func(false, null);
        }
    }    
}
