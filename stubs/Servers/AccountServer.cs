// Stand-in for the game's servers: the account server (default.ashx: Regist, Login, QueryGameVersion), the server list and the invite page (each visit counts an invite).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Servers
{
    public class AccountServer : HttpServer
    {
        private const string AccountRetailId = "0005";
        private const string GuestRetailId = "0000";

        private ServerState m_State;
        private ServerSettings m_Settings;

        public AccountServer(ServerState state, ServerSettings settings)
        {
            m_State = state;
            m_Settings = settings;
        }

        protected override void Handle(HttpListenerContext context, string path, Dictionary<string, string> args)
        {
            if (path == "/DirService.asmx/GetServerList")
            {
                Console.WriteLine("account GetServerList gameID={0}", Arg(args, "gameID"));
                Reply(context, 200, "text/xml", ServerList(Arg(args, "gameID")));
            }
            else if (path == "/default.ashx")
            {
                BaseRsp rsp = Answer(args);
                Console.WriteLine("account {0} Pid={1} RetailID={2} -> {3} {4}", rsp.Handler, Arg(args, "Pid"), Arg(args, "RetailID"),
                    rsp.StateCode, rsp.StateDescription);
                Reply(context, 200, "application/json", JsonConvert.SerializeObject(rsp));
            }
            else if (path == "/invite")
            {
                int uid = ParseInt(Arg(args, "uid"));
                string name;
                lock (m_State.Lock)
                {
                    Account inviter = m_State.FindByUserId(uid);
                    name = inviter == null || inviter.Role == null ? "好友" : WebUtility.HtmlEncode(inviter.Role.RoleName);
                    if (inviter != null && inviter.Role != null)
                    {
                        m_State.NewDay(inviter);
                        inviter.Role.GeneralizeTodayCount++;
                        inviter.Role.GeneralizeTotalCount++;
                    }
                }
                Reply(context, 200, "text/html", string.Format("<html><body><p>{0}（ID {1}）邀请你一起来玩！</p></body></html>", name, uid));
            }
            else
            {
                Reply(context, 404, "text/plain", "not found");
            }
        }

        public BaseRsp Answer(Dictionary<string, string> args)
        {
            BaseRsp rsp = new BaseRsp();
            rsp.Handler = Arg(args, "Handler");
            lock (m_State.Lock)
            {
                if (rsp.Handler == "Regist")
                {
                    Regist(rsp, Arg(args, "Pid"), Arg(args, "Pwd"));
                }
                else if (rsp.Handler == "Login")
                {
                    Login(rsp, Arg(args, "RetailID"), Arg(args, "Pid"), Arg(args, "Pwd"));
                }
                else if (rsp.Handler == "QueryGameVersion")
                {
                    rsp.Data = new BaseData();
                    rsp.Data.SysType = ParseInt(Arg(args, "SysType"));
                    rsp.Data.ClientVersion = Arg(args, "ClientVersion");
                    rsp.Data.AppVersion = m_Settings.AppVersion;
                    rsp.Data.VersionStatus = m_Settings.VersionStatus;
                    rsp.Data.ServerStatus = m_Settings.ServerStatus;
                    rsp.Data.IosTestPlayServer = m_Settings.ServiceUrl;
                    rsp.Data.IosTestLoginServer = m_Settings.LoginUrl;
                    rsp.StateDescription = "OK";
                }
                else
                {
                    Fail(rsp, "未知的请求");
                }
            }
            return rsp;
        }

        private void Regist(BaseRsp rsp, string pid, string pwd)
        {
            if (pid.Length == 0 || pwd.Length == 0)
            {
                Fail(rsp, "账号和密码不能为空");
            }
            else if (m_State.FindAccount(AccountRetailId, pid) != null)
            {
                Fail(rsp, "账号已存在");
            }
            else
            {
                Account account = m_State.AddAccount(AccountRetailId, pid, pwd);
                rsp.Data = new BaseData();
                rsp.Data.PassportId = account.PassportId;
                rsp.Data.RetailId = AccountRetailId;
                rsp.StateDescription = "注册成功";
            }
        }

        /// <summary>
        /// an account login needs a registered Pid and its Pwd; other platforms make the account on first login
        /// </summary>
        private void Login(BaseRsp rsp, string retailId, string pid, string pwd)
        {
            Account account = m_State.FindAccount(retailId, pid);
            if (retailId == AccountRetailId)
            {
                if (account == null || account.Pwd != pwd)
                {
                    Fail(rsp, "账号或密码错误");
                    return;
                }
            }
            else if (account == null)
            {
                account = m_State.AddAccount(retailId, pid, pwd);
            }
            account.Token = Guid.NewGuid().ToString("N");
            rsp.Data = new BaseData();
            rsp.Data.Token = account.Token;
            rsp.Data.PassportId = account.PassportId;
            rsp.Data.UserId = account.UserId.ToString();
            rsp.Data.IsGuest = retailId == GuestRetailId;
            rsp.Data.RetailId = retailId;
            rsp.Data.ServerStatus = m_Settings.ServerStatus;
            rsp.Data.AppVersion = m_Settings.AppVersion;
            rsp.Data.VersionStatus = m_Settings.VersionStatus;
            rsp.StateDescription = "登录成功";
        }

        private static void Fail(BaseRsp rsp, string description)
        {
            rsp.StateCode = 1;
            rsp.StateDescription = description;
        }

        private static int ParseInt(string text)
        {
            int value;
            int.TryParse(text, out value);
            return value;
        }

        /// <summary>
        /// ArrayOfServerInfo with the game service, as the directory service's XML serializer writes it
        /// </summary>
        private string ServerList(string gameId)
        {
            ServerInfo info = new ServerInfo();
            info.ID = 1;
            info.GameID = ParseInt(gameId);
            info.ServerName = "本地服";
            info.ServerUrl = string.Format("{0}:{1}", m_Settings.Host, m_Settings.GamePort);
            info.Status = "1";
            info.IsEnable = true;
            info.EnableDate = DateTime.Today;
            List<ServerInfo> list = new List<ServerInfo>();
            list.Add(info);

            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                new XmlSerializer(typeof(List<ServerInfo>), "http://tempuri.org/").Serialize(writer, list);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
