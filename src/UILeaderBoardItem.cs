/*
 * Draws one fixed row of the general leaderboard. init fills rank, name, gender, online state and
 * a score line worded by category code, then shows the head picture as a local sprite or a
 * downloaded texture. Downloaded textures arrive through RefreshImg, called from init when the
 * texture is already cached or from the board's image-load handler. A tap opens the role info
 * window for UserId.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class UILeaderBoardItem : MonoBehaviour
{
    public Sprite male;
    public Sprite female;
    public Sprite online;
    public Sprite offline;

    public Image imgDecorate;
    public Image imgIcon;
    public RawImage imgIcon2;
    public Image imgGender;
    public Image touchImg;
    public Text txtNum;
    public Text txtName;
    public Text txtDesc;
    public Text txtState;

    public int UserId { get; private set; }
    public int m_HeadImgIndex { get; private set; }
    public string m_headImg { get; private set; }

    private int m_Gender;

    /// <summary>
    /// Handle of the pending texture swap, so a newer RefreshImg can cancel it.
    /// </summary>
    private Coroutine m_TextureCoroutine;

    private void Awake()
    {
        imgIcon.enabled = true;

        // Lets a long score line run past the text box instead of wrapping.
        txtDesc.horizontalOverflow = HorizontalWrapMode.Overflow;

        // touchImg is replaced by this object's own Image, making the whole row the tap target.
        touchImg = this.GetComponent<Image>();
    }

    void Start()
    {
        UIFramework.EventTriggerListener.Get(touchImg.gameObject).onClick = OnTouchClick;
    }

    private void OnEnable()
    {
    }

    public void SetUserId(int userId)
    {
        UserId = userId;
    }

    public void init(int rank, string name, int gender, int score, int type, int onState, int index, string url)
    {
        // Stopping coroutines first keeps a swap queued for the previous user from landing on the
        // new one.
        StopAllCoroutines();
        m_Gender = gender;
        // Codes match UILeaderBoard.type: 0 length, 1 kills, 2 championships, 3 score, 4 charm;
        // any other code leaves the previous text.
        if (type == 0)
        {
            this.txtDesc.text = string.Format("<color=#10580a>长度:</color><color=#ff0000>{0}米</color>", score);
        }
        else if (type == 1)
        {
            this.txtDesc.text = string.Format("<color=#10580a>击败:</color><color=#ff0000>{0}人</color>", score);
        }
        else if (type == 2)
        {
            this.txtDesc.text = string.Format("<color=#10580a>获得:</color><color=#ff0000>{0}次</color>", score);
        }
        else if (type == 3)
        {
            this.txtDesc.text = string.Format("<color=#10580a>获得:</color><color=#ff0000>{0}分</color>", score);
        }
        else if (type == 4)
        {
            this.txtDesc.text = string.Format("<color=#10580a>魅力:</color><color=#ff0000>{0}</color>", score);
        }

        // The top three get an empty number text.
        if (rank <= 3)
        {
            this.txtNum.text = string.Empty;
        }
        else
        {
            this.txtNum.text = (rank).ToString();
        }
        this.txtName.text = name;
        if (gender == 1)
        {
            this.imgGender.sprite = male;
        }
        else
        {
            this.imgGender.sprite = female;
        }
        // Any nonzero state counts as online; the state icon is the first Image found on txtState
        // or its children.
        if (onState != 0)
        {
            this.txtState.text = "在线";
            this.txtState.GetComponentInChildren<Image>().sprite = online;
        }
        else
        {
            this.txtState.text = "离线";
            this.txtState.GetComponentInChildren<Image>().sprite = offline;
        }

        this.m_HeadImgIndex = index;
        this.m_headImg = url;

        // Both pictures are hidden first, so a negative index with an empty URL shows no picture
        // at all.
        imgIcon.gameObject.SetActive(false);
        imgIcon2.gameObject.SetActive(false);

        if (m_HeadImgIndex >= 0)
        {
            this.imgIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(m_HeadImgIndex);
            imgIcon.gameObject.SetActive(true);
        }
        else if (!string.IsNullOrEmpty(m_headImg))
        {
            RoleHeadImgMgr.ImgData imgdata = RoleHeadImgMgr.Instance.GetImgData(m_headImg);
            if (imgdata != null)
            {
                if (imgdata.texture != null)
                {
                    RefreshImg(imgdata.texture);
                }
            }
            else
            {
                imgIcon2.gameObject.SetActive(false);
                RoleHeadImgMgr.Instance.LoadImgRequest(m_headImg, false);
            }
        }
    }

    public void RefreshImg(Texture2D texture)
    {
        if (m_TextureCoroutine != null)
        {
            StopCoroutine(m_TextureCoroutine);
            m_TextureCoroutine = null;
        }
        // StartCoroutine needs an active object, so an inactive row skips the swap.
        if (gameObject.activeSelf)
        {
            m_TextureCoroutine = StartCoroutine(ReplaceTexture(texture));
        }
    }

    private IEnumerator ReplaceTexture(Texture2D texture)
    {
        yield return new WaitForEndOfFrame();
        if (texture != null)
        {
            imgIcon2.texture = texture;
            imgIcon2.gameObject.SetActive(true);
        }
        // Cleared so a later RefreshImg does not try to stop a finished coroutine.
        m_TextureCoroutine = null;
    }

    private void OnTouchClick(GameObject go)
    {
        UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UIRoleInfo, data: new UIFramework.ShowUIData
        {
            m_Data = new UIRoleInfo.RoleInfoShow()
            {
                targetId = UserId,
                targetTab = 1,
                fade = false
            }
        });
    }

    void Update()
    {

    }
}
