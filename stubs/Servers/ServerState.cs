// Stand-in for the game's servers: what they keep, in memory: accounts, sessions, roles, items, mails, follows, pictures.
using System;
using System.Collections.Generic;
using System.IO;
using EVVONEX.Protocol;
using Newtonsoft.Json;

namespace Servers
{
    public class Account
    {
        public string RetailId;
        public string Pid;
        public string Pwd;
        public string PassportId;
        public int UserId;
        public string Token;
        public string Sid;
        /// <summary>
        /// null until the account creates its role
        /// </summary>
        public UserRole Role;
        public List<ItemBuff> Items = new List<ItemBuff>();
        public List<Mail> Mails = new List<Mail>();
        /// <summary>
        /// the users this account follows, in the order followed
        /// </summary>
        public List<int> Follows = new List<int>();
        /// <summary>
        /// the users whose snakes killed this account's, with how many times
        /// </summary>
        public Dictionary<int, int> Enemies = new Dictionary<int, int>();
        /// <summary>
        /// the day the daily counts belong to
        /// </summary>
        public DateTime Day;
    }

    public class Mail
    {
        public P_Mail Title;
        public P_MailContent Content;
        public List<ItemBuff> Items = new List<ItemBuff>();
    }

    /// <summary>
    /// a team battle lobby (团战) as its host last told: TeamId is the host's user id
    /// </summary>
    public class Team
    {
        public string Guid;
        public int TeamId;
        /// <summary>
        /// the five slots, the host first and 0 for an empty one
        /// </summary>
        public int[] Players = new int[5];
        /// <summary>
        /// the users invited who have not joined yet
        /// </summary>
        public List<int> Invited = new List<int>();
    }

    public class SeedReward
    {
        public int Coin;
        public int Diamond;
    }

    public class SeedMail
    {
        public string Title;
        public string From;
        public int MailType;
        public string Content;
        public int Coin;
        public int Diamond;
        public List<ItemBuff> Items;
    }

    /// <summary>
    /// seed.json: what a new account starts with, the notices and the rewards of prayer and sharing
    /// </summary>
    public class Seed
    {
        public int StartCoin;
        public int StartDiamonds;
        public List<P_Notice> Notices = new List<P_Notice>();
        public List<SeedMail> Mails = new List<SeedMail>();
        public List<SeedReward> QifuRewards = new List<SeedReward>();
        public SeedReward ShareReward = new SeedReward();
    }

    /// <summary>
    /// Shared by the servers; hold Lock while using it.
    /// </summary>
    public class ServerState
    {
        /// <summary>
        /// the skin item every account holds, in use until another is (UserSkin's default)
        /// </summary>
        public const int DefaultSkin = 10002;

        public readonly object Lock = new object();

        private Seed m_Seed;
        private Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
        private Dictionary<string, Account> m_Passports = new Dictionary<string, Account>();
        private Dictionary<int, Account> m_Users = new Dictionary<int, Account>();
        private int m_NextUserId = 10001;
        private int m_NextPassport = 100001;
        private int m_NextMailId = 1;

        /// <summary>
        /// the uploaded pictures by name
        /// </summary>
        public readonly Dictionary<string, byte[]> Pictures = new Dictionary<string, byte[]>();

        /// <summary>
        /// the team battle lobbies by their TeamId, until started or disbanded
        /// </summary>
        public readonly Dictionary<int, Team> Teams = new Dictionary<int, Team>();

        public ServerState(Seed seed)
        {
            m_Seed = seed;
        }

        public Seed Seed
        {
            get { return m_Seed; }
        }

        public ICollection<Account> Accounts
        {
            get { return m_Users.Values; }
        }

        public static Seed LoadSeed(string path)
        {
            if (!File.Exists(path))
            {
                return new Seed();
            }
            return JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path));
        }

        public Account FindAccount(string retailId, string pid)
        {
            Account account;
            m_Accounts.TryGetValue(retailId + "|" + pid, out account);
            return account;
        }

        public Account FindByPassport(string passportId)
        {
            Account account;
            m_Passports.TryGetValue(passportId == null ? string.Empty : passportId, out account);
            return account;
        }

        public Account FindByUserId(int userId)
        {
            Account account;
            m_Users.TryGetValue(userId, out account);
            return account;
        }

        /// <summary>
        /// the account whose session is sid, when uid names it
        /// </summary>
        public Account FindSession(int uid, string sid)
        {
            Account account = FindByUserId(uid);
            if (account == null || string.IsNullOrEmpty(sid) || account.Sid != sid)
            {
                return null;
            }
            return account;
        }

        public Account FindRoleByName(string name)
        {
            foreach (Account account in m_Users.Values)
            {
                if (account.Role != null && account.Role.RoleName == name)
                {
                    return account;
                }
            }
            return null;
        }

        /// <summary>
        /// a new account, with the free skins (way 1) held for good and the first mails of the seed
        /// </summary>
        public Account AddAccount(string retailId, string pid, string pwd)
        {
            Account account = new Account();
            account.RetailId = retailId;
            account.Pid = pid;
            account.Pwd = pwd;
            account.UserId = m_NextUserId++;
            account.PassportId = (m_NextPassport++).ToString();
            account.Day = DateTime.Today;
            foreach (DataProps prop in DataCache.propsList)
            {
                if (prop.type == (int)ItemType.Skin && prop.way == 1)
                {
                    ItemBuff skin = new ItemBuff();
                    skin.ItemId = prop.id;
                    skin.ItemType = prop.type;
                    skin.ItemCount = 1;
                    skin.EndTime = DateTime.MaxValue;
                    AddItem(account, skin);
                }
            }
            UseSkin(account, null);
            for (int i = 0; i < m_Seed.Mails.Count; i++)
            {
                SeedMail seed = m_Seed.Mails[i];
                AddMail(account, seed.Title, seed.From, seed.MailType, seed.Content, seed.Coin, seed.Diamond, seed.Items);
            }
            m_Accounts[retailId + "|" + pid] = account;
            m_Passports[account.PassportId] = account;
            m_Users[account.UserId] = account;
            return account;
        }

        public Mail AddMail(Account account, string title, string from, int type, string content, int coin, int diamond, List<ItemBuff> items)
        {
            Mail mail = new Mail();
            string id = (m_NextMailId++).ToString();
            mail.Title = new P_Mail();
            mail.Title.MailId = id;
            mail.Title.MailTitle = title;
            mail.Title.From = from;
            mail.Title.CreateTime = DateTime.Now;
            mail.Title.MailType = type;
            mail.Content = new P_MailContent();
            mail.Content.MailId = id;
            mail.Content.MailContent = content;
            mail.Content.Coin = coin;
            mail.Content.Diamond = diamond;
            mail.Content.Rewards = new Dictionary<int, int>();
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    mail.Items.Add(items[i]);
                    mail.Content.Rewards[items[i].ItemId] = items[i].ItemCount;
                }
            }
            account.Mails.Add(mail);
            return mail;
        }

        /// <summary>
        /// adds count of an item (a later end time wins)
        /// </summary>
        public ItemBuff AddItem(Account account, ItemBuff item)
        {
            ItemBuff own = account.Items.Find(b => b.ItemId == item.ItemId);
            if (own == null)
            {
                own = new ItemBuff();
                own.UserId = account.UserId;
                own.ItemId = item.ItemId;
                own.ItemType = item.ItemType;
                account.Items.Add(own);
            }
            own.ItemCount += item.ItemCount;
            if (item.EndTime > own.EndTime)
            {
                own.EndTime = item.EndTime;
            }
            return own;
        }

        /// <summary>
        /// puts skin in use and the other skins out of use; the default skin (given when not held) when skin is null
        /// </summary>
        public ItemBuff UseSkin(Account account, ItemBuff skin)
        {
            if (skin == null)
            {
                skin = account.Items.Find(b => b.ItemId == DefaultSkin);
            }
            if (skin == null)
            {
                skin = new ItemBuff();
                skin.ItemId = DefaultSkin;
                skin.ItemType = (int)ItemType.Skin;
                skin.ItemCount = 1;
                skin.EndTime = DateTime.MaxValue;
                skin = AddItem(account, skin);
            }
            for (int i = 0; i < account.Items.Count; i++)
            {
                if (account.Items[i].ItemType == (int)ItemType.Skin)
                {
                    account.Items[i].IsInUse = account.Items[i] == skin;
                }
            }
            return skin;
        }

        /// <summary>
        /// starts a new day (and a new week on Monday) for the daily and weekly counts
        /// </summary>
        public void NewDay(Account account)
        {
            DateTime today = DateTime.Today;
            if (account.Day == today)
            {
                return;
            }
            UserRole role = account.Role;
            if (role != null)
            {
                if (WeekStart(today) != WeekStart(account.Day))
                {
                    role.Score_Week = 0;
                    role.Kill_Week = 0;
                }
                role.Score_Day = 0;
                role.Kill_Day = 0;
                role.GeneralizeTodayCount = 0;
                // Sign counts the days signed before today, as UISign reads it
                if (role.SignLock)
                {
                    role.Sign++;
                }
                role.SignLock = false;
                role.LotterySign = 0;
                if (role.Sign >= UserSign.SignRewards.GetLength(0))
                {
                    role.Sign = 0;
                }
            }
            account.Day = today;
        }

        private static DateTime WeekStart(DateTime day)
        {
            return day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
        }
    }
}
