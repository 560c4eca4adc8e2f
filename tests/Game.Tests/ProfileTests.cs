/*
 * Checks the own profile window's content and tabs, edits to signature, sex, name, head and
 * photos, and viewing another role's profile, all through Player. Each test starts fresh servers
 * and a guest role. OpenOwnProfile leaves the lobby pop-ups out and opens the profile from the
 * lobby's head frame. Some tests change the servers' role records directly to set up a case.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    /// <summary>
    /// Path prefix of the role-info part of the profile window.
    /// </summary>
    const string Info = "UIRoleInfo/m_Panel/m_RoleInfo/";

    static void OpenOwnProfile(string name)
    {
        Player.Start();
        LoginTests.GuestWithRole(name);
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Do("click UILogin/m_HeadFrame");
        // Waits until the profile shows the name, so its content has arrived.
        Player.RunUntil("m_NameLabel \"" + name + "\"");
    }

    [Fact]
    public void OwnProfileShowsTheRoleAndSwitchesTabs()
    {
        OpenOwnProfile("看我蛇");
        string screen = Player.RunUntil("m_FensiLabel \"0\"");
        Assert.Contains("m_LevelLabel \"1\"", screen);
        Assert.Contains("m_CharmLabel \"x 0\"", screen);
        Assert.Contains("m_GuanzhuLabel \"0\"", screen);
        // A guest role made without the female toggle shows male.
        Assert.Contains("m_MaleImage/Text \"男\"", screen);
        // The rank name is absent until its tab is chosen, and is absent again after leaving that
        // tab.
        Assert.DoesNotContain("m_TxtDWName", screen);

        Player.Do("click " + Info + "Tabs/m_ToggleDuanwei");
        Assert.Contains("m_TxtDWName \"青铜III\"", Player.Screen());

        Player.Do("click " + Info + "Tabs/m_TogglePicture");
        Assert.Contains("m_NullTip \"还没有照片\"", Player.Screen());
        Assert.DoesNotContain("m_TxtDWName", Player.Screen());
        Player.Do("click " + Info + "Tabs/m_ToggleZhuye");
        Assert.Contains("m_HistoryTitle", Player.Screen());
    }

    [Fact]
    public void SignatureAndSexEditsReachLobbyAndProfile()
    {
        OpenOwnProfile("改我蛇");
        // Typing into the signature field is enough to save it; no confirm press comes before the
        // success tip.
        Player.Do("type " + Info + "m_ZhuyeContent/m_LiuYanLabel 一条长长的蛇");
        Player.RunUntil("\"修改成功\"");
        Player.Do("click " + Info + "m_InfoInitObj/m_ChangeSex");
        Player.Do("click UIRoleInfo/m_Panel/m_SexSelPanel/m_FemaleSel");
        // Sex 2 is the value the female choice gives, as in LoginTests.
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Sex == 2);

        Player.Do("click " + Info + "m_CloseBtn");
        Player.Run(1f);
        Player.Do("click UILogin/m_HeadFrame");
        string screen = Player.RunUntil("m_NameLabel \"改我蛇\"");
        // Reopening the profile from the lobby shows both edits kept.
        Assert.Contains("m_LiuYanLabel [input] \"一条长长的蛇\"", screen);
        Assert.Contains("m_FemaleImage/Text \"女\"", screen);
    }

    [Fact]
    public void RenameChecksTheNameAndTheLobbyFollows()
    {
        OpenOwnProfile("旧名蛇");
        Player.Do("click " + Info + "m_InfoInitObj/m_NameEdit");
        Player.RunUntil("== UIRename");
        Player.Do("type UIRename/m_Panel/m_NameInput 一二三四五六七八九");
        // Nine characters are typed and seven are kept, because the field cuts input at seven
        // Chinese characters.
        Assert.Contains("m_NameInput [input] \"一二三四五六七\"", Player.Screen());
        // A name with a sensitive word is refused before the good name is accepted and reaches the
        // lobby.
        Player.Do("type UIRename/m_Panel/m_NameInput 新shit");
        Player.Do("click UIRename/m_Panel/m_ConfirmBtn");
        Player.RunUntil("敏感词");
        Player.Do("type UIRename/m_Panel/m_NameInput 新名蛇");
        Player.Do("click UIRename/m_Panel/m_ConfirmBtn");
        Player.RunUntil("m_TxtName \"新名蛇\"");
    }

    [Fact]
    public void HeadChoiceReachesTheLobby()
    {
        OpenOwnProfile("换头蛇");
        Player.Do("click " + Info + "m_InfoInitObj/m_ChangeImg");
        Player.Do("click UIHeadSelectItem(Clone)/m_Touch:3");
        Player.Do("click UIRoleInfo/m_Panel/UIHeadSelect/m_ConfirmBtn");
        Player.RunUntil("\"头像设置成功\"");
        // The item addressed as m_Touch:3 is expected to give head index 2.
        Assert.Equal(2, PlayerSelf.Instance.m_PlayerInfo.HeadImgIndex);
    }

    [Fact]
    public void AnotherProfileWithoutAHeadLeavesOwnHead()
    {
        Player.Start();
        LoginTests.GuestWithRole("无头蛇");
        // The first role's record on the servers loses its head: index -1 and an empty image.
        UserRole other = Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Role;
        other.HeadImgIndex = -1;
        other.HeadImg = "";
        // A new data folder makes a second guest, whose server record gets head 2.
        Player.NewPhone();
        Player.Restart();
        LoginTests.GuestWithRole("有头蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        UserRole me = Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Role;
        me.HeadImgIndex = 2;
        Player.Do("click UILogin/btnSocial");
        Player.Do("click UISocial/m_Panel/m_SocialAndInvite/m_SocialContent/m_SeekBtn");
        // Searches by the first role's UserId and opens its profile from the result.
        Player.Do("type UISocial/m_Panel/UISeek/m_NameInput " + other.UserId);
        Player.Do("click UISocial/m_Panel/UISeek/m_SeekBtn");
        Player.Do("click UISeek/m_ItemRoot/UISocialItem(Clone)/m_Touch");
        Player.RunUntil("m_NameLabel \"无头蛇\"");
        Player.Run(1f);
        // One second after the headless profile is shown, the viewer's own server head index is
        // still 2.
        Assert.Equal(2, me.HeadImgIndex);
    }

    [Fact]
    public void PhotoIsPickedCroppedUploadedListedAndDeleted()
    {
        string picture = Path.Combine(Path.GetTempPath(), "snake-pick.png");
        // Writes a 64 by 48 PNG to the temp folder and names it in PICK_PICTURE before the game
        // starts.
        File.WriteAllBytes(picture, new Texture2D(64, 48).EncodeToPNG());
        Environment.SetEnvironmentVariable("PICK_PICTURE", picture);
        OpenOwnProfile("相册蛇");
        Player.Do("click " + Info + "Tabs/m_TogglePicture");
        Player.Do("click " + Info + "m_PictureContent/m_AddHeadImg");
        Player.RunUntil("== UIImageClip");
        // Waits half a second in the clip window before confirming.
        Player.Run(0.5f);
        Player.Do("click UIImageClip/m_ConfirmBtn");
        Player.RunUntil("m_DeleteBtn [button]", 10f);
        // The delete button appears once the photo is uploaded and listed, and the client then
        // holds exactly one photo.
        Assert.Single(PlayerSelf.Instance.m_PlayerInfo.Photos);

        Player.Do("click " + Info + "m_PictureContent/m_DeleteBtn");
        Player.Do("click UITipsWithCancle/btnSure");
        // After the delete is confirmed, the empty tip returns and the photo list is empty.
        Player.RunUntil("m_NullTip \"还没有照片\"");
        Assert.Empty(PlayerSelf.Instance.m_PlayerInfo.Photos);
    }
}
