/*
 * Static lookup from each UIId to the name of its prefab under Resources/Prefabs/UI, plus constant
 * names of the scene objects that act as canvas layer roots. UIManager reads the table with
 * ContainsKey and the indexer, and builds load paths from its own "Prefabs/UI/" literal, so
 * renaming the folder means changing both places.
 */
using System;
using System.Collections.Generic;

namespace UIFramework
{
    public class UIDefine
    {
        /// <summary>
        /// Joined by plain concatenation, so the trailing slash matters: UIId.UILogin resolves to
        /// Prefabs/UI/UILogin.
        /// </summary>
        public const string m_UIPrefabPath = "Prefabs/UI/";
        /// <summary>
        /// Each root name must match an active GameObject in the scene; UIManager looks up these
        /// same strings with GameObject.Find.
        /// </summary>
        public const string m_FixedUIRoot = "FixedUIRoot";
        public const string m_NormalUIRoot = "NormalUIRoot";
        public const string m_DialogUIRoot = "DialogUIRoot";
        public const string m_TopBarUIRoot = "TopBarUIRoot";
        public const string m_GuideUIRoot = "GuideUIRoot";
        public const string m_SystemTipUIRoot = "SystemTipUIRoot";
        public const string m_SystemDlgUIRoot = "SystemDlgUIRoot";

        /// <summary>
        /// Names usually equal the enum member name but not always, e.g. UIChangeName loads
        /// UIChangeNickName. An id missing here cannot be shown, and a duplicate key makes the
        /// initializer throw when the type is first used.
        /// </summary>
        public static Dictionary<UIId, string> m_UIPrefabName = new Dictionary<UIId, string>()
		{
			{UIId.UILogin,"UILogin"},
			{UIId.UIOnline,"UIOnline"},
            {UIId.UIConsole, "UIConsole"},
			{UIId.UILeaderBoard,"UILeaderBoard"},
            {UIId.UIShop,"UIShop"},
			{UIId.UIPreLogin,"UIPreLogin"},
			{UIId.UISetting,"UISetting"},
			{UIId.UIShopNew,"UIShopNew"},
			
			{UIId.UIChangeName,"UIChangeNickName"},
			{UIId.UIResult,"UIResult"},
			{UIId.UIDisconnect,"UIDisconnect"},
			
			{UIId.UITips,"UITips"},
			{UIId.UITipsWithSure,"UITipsWithSure"},
			{UIId.UITipsWithCancle,"UITipsWithCancle"},
			{UIId.UIWorldTip,"UIWorldTip"},
			{UIId.UIInGame,"UIInGame"},
			{UIId.UICreateRole,"UICreateRole"},
			
			{UIId.UIUpdate,"UIUpdate"},
			{UIId.UIQueryVersion,"UIQueryVersion"},
			{UIId.UILogoAndLoad,"UILogoAndLoad"},
			
			{UIId.UIFriend,"UIFriend"},

            {UIId.UINoticeBoard,"UINoticeBoard"},
			{UIId.UIEmail,"UIEmail"},
			{UIId.UIRoleInfo,"UIRoleInfo"},
			{UIId.UIBag,"UIBag"},
            {UIId.UIComicStrip, "UIComicStrip"},
            {UIId.UIImageClip, "UIImageClip"},
            {UIId.UISocial, "UISocial"},
			{UIId.UIGameOver,"UIGameOver"},
            { UIId.UIDead, "UIDead" },
			{UIId.UIThanks, "UIThanks"},
            {UIId.UIDuoqiResult, "UIDuoqiResult"},
            { UIId.UIRoomView, "UIRoomView" },
			
			//聊天窗口
            {UIId.UIDanMu, "UIDanMu"},
            {UIId.UITalkView, "UITalkView"},
            {UIId.UIExitGame,"UIExitGame"},
			{UIId.UIWaitingBlock,"UIWaitingBlock"},
			{UIId.UILobbyTip,"UILobbyTip"},
			{UIId.UILoginAccount,"UILoginAccount"},
			{UIId.UIRename,"UIRename"},
            {UIId.UIInvite,"UIInvite"},

            {UIId.UITuanDui,"UITuanDui"},
            { UIId.UITzSelection, "UITzSelection"},
            {UIId.UIFuli,"UIFuli"},
            {UIId.UIAct,"UIAct"},
		};
        /// <summary>
        /// Returns an empty string for an id not in the table instead of throwing, unlike indexing
        /// m_UIPrefabName directly.
        /// </summary>
        public static string GetUIPrefabName(UIId id)
        {
            if (m_UIPrefabName.ContainsKey(id))
            {
                return m_UIPrefabName[id];
            }
            return String.Empty;
        }

    }
}
