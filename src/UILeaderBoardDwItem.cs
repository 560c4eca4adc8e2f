/*
 * Draws one row of the ranked leaderboard, taken from a pool by UILeaderBoard and filled by
 * SetItem with rank, name, gender, score and the tier derived from that score. The head picture is
 * either a local sprite chosen by index or a downloaded texture, applied at end of frame through
 * RefreshImg, which the owning board also calls when a download finishes. Tapping the row opens
 * the role info window for its user.
 */
using System;
using System.Collections;
using EVVONEX.Protocol;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderBoardDwItem : MonoBehaviour, IPoolableObject
{
    public GameObject m_RankIcon1;
    public GameObject m_RankIcon2;
    public GameObject m_RankIcon3;
    public GameObject m_RankIcon;
    public Text m_TxtRank;
    public Image m_HeadIcon;
    public RawImage m_HeadIcon2;
    public GameObject m_MaleIcon;
    public GameObject m_FemaleIcon;
    public Text m_TxtName;
    public Text m_TxtDuanWei;
    public Text m_TxtScore;
    public Image m_DuanWeiFlag;
    public Image m_DuanWeiLevel;
    public Image m_Touch;

    public int UserId { get; private set; }
    public int m_HeadImgIndex { get; private set; }
    public string m_headImg { get; private set; }

    void Awake()
    {
        EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
    }

    public void Reset()
    {
        // Clearing UserId and stopping pending texture swaps keeps a pooled row from reacting to
        // taps or receiving a late texture for a former user.
        UserId = 0;
        StopAllCoroutines();
    }

    public void SetUserId(int userId)
    {
        this.UserId = userId;
    }

    public void SetItem(int userId, int rank, string name, int gender, int score, int index, string url)
    {
        UserId = userId;
        // Ranks 1 to 3 use their own icons; the number text is set only from rank 4 on.
        m_RankIcon1.SetActive(rank == 1);
        m_RankIcon2.SetActive(rank == 2);
        m_RankIcon3.SetActive(rank == 3);
        m_RankIcon.SetActive(rank > 3);


        if (rank > 3)
            m_TxtRank.text = rank.ToString();

        m_TxtName.text = name;
        m_MaleIcon.SetActive(gender == 1);
        // Gender 1 shows the male icon; any other value shows the female icon.
        m_FemaleIcon.SetActive(gender != 1);
        m_TxtScore.text = score.ToString();
        DataDuanWei dw = DataCache.GetDuanWeiByScore(score);
        if (dw != null)
        {
            m_TxtDuanWei.text = dw.name;
            m_DuanWeiFlag.sprite = GameResMgr.Instance.GetDuanWeiFlag(dw.bType);
            m_DuanWeiLevel.sprite = GameResMgr.Instance.GetDuanWeiLevel(dw.sType);
            m_DuanWeiLevel.SetNativeSize();
        }

        m_HeadImgIndex = index;
        m_headImg = url;

        // A non-negative index picks a local sprite. A negative index uses the URL: a cached
        // texture is applied, a cached entry without a texture leaves the picture hidden, and an
        // unknown URL starts a load whose result arrives through the board.
        if (m_HeadImgIndex >= 0)
        {
            m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(m_HeadImgIndex);
            m_HeadIcon.gameObject.SetActive(true);
            m_HeadIcon2.gameObject.SetActive(false);
        }
        else
        {
            m_HeadIcon.gameObject.SetActive(false);
            m_HeadIcon2.gameObject.SetActive(false);
            RoleHeadImgMgr.ImgData imgData = RoleHeadImgMgr.Instance.GetImgData(m_headImg);
            if (imgData != null)
            {
                if (imgData.texture != null)
                {
                    RefreshImg(imgData.texture);
                }
            }
            else
            {
                RoleHeadImgMgr.Instance.LoadImgRequest(m_headImg, false);
            }
        }
    }

    public void RefreshImg(Texture2D texture)
    {
        StartCoroutine(ReplaceTexture(texture));
    }

    private IEnumerator ReplaceTexture(Texture2D texture)
    {
        // The swap waits until the end of the frame; a null texture leaves the picture hidden.
        yield return new WaitForEndOfFrame();
        if (texture != null)
        {
            m_HeadIcon2.texture = texture;
            m_HeadIcon2.gameObject.SetActive(true);
        }
    }

    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        if (String.Compare(url, m_headImg) == 0)
        {
            StopAllCoroutines();
            RefreshImg(texture);
        }
    }

    private void OnTouchClick(GameObject go)
    {
        // Empty rows with UserId 0 or below ignore taps.
        if (UserId <= 0) return;
        UIManager.Instance.ShowUI(UIId.UIRoleInfo, data: new ShowUIData
        {
            m_Data = new UIRoleInfo.RoleInfoShow()
            {
                targetId = UserId,
                targetTab = 1,
                fade = false
            }
        });
    }
}
