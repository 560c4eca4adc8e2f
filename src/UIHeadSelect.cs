/*
 * Lets the player pick a head image from six built-in pictures or from up to six of their own
 * photos, shown on two tabs. Each time the panel is enabled it builds two item pools if needed and
 * refills them from the player info. It then marks the current head as selected and opens the
 * picture tab. While enabled it listens for loaded photo textures and hands each one to the item
 * with the same url. Item clicks come in through UIHeadSelectItemClick and set one selection
 * across both pools. Confirm sends that selection to UIRoleInfo.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIHeadSelect : MonoBehaviour
{
    public GameObject m_HeadPrefab;
    public Button m_CloseBtn;
    public Button m_ConfirmBtn;
    public RectTransform m_ItemPicRoot;
    public RectTransform m_ItemPhotoRoot;
    public Toggle m_TogglePic;
    public Toggle m_TogglePhoto;

    public GameObject m_PicContent;
    public GameObject m_PhotoContent;

    public GameObject m_NullPhotoTip;

    /// <summary>
    /// None exists so that OnEnable can reset the current tab, letting the first ToggleSelect pass
    /// SetContent's change check.
    /// </summary>
    enum Tab : int
    {
        None,
        Pic,
        Photo,
    }

    /// <summary>
    /// SetContent compares against this, so panels are switched only when the tab really changes.
    /// </summary>
    Tab m_CurrentTab;

    /// <summary>
    /// Read by OnConfirmClick; left null, confirm sends index -1 and an empty url.
    /// </summary>
    UIHeadSelectItem m_CurrentSelectItem;

    void Awake()
    {
        EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseClick;
        EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = OnConfirmClick;
        m_TogglePic.onValueChanged.AddListener(OnTogglePicChanged);
        m_TogglePhoto.onValueChanged.AddListener(OnTogglePhotoChanged);
    }

    /// <summary>
    /// Both pools are created once with six items each and are reused on every later enable.
    /// </summary>
    System.Collections.Generic.List<UIHeadSelectItem> m_PicItemList = new System.Collections.Generic.List<UIHeadSelectItem>();
    System.Collections.Generic.List<UIHeadSelectItem> m_PhotoItemList = new System.Collections.Generic.List<UIHeadSelectItem>();
    /// <summary>
    /// Number of photos in the player info, or 0 when that list is null; drives the empty-photo tip
    /// on the photo tab.
    /// </summary>
    int m_PhotoCount;

    void OnEnable()
    {
        m_NullPhotoTip.SetActive(false);

        // Subscribed here and removed in OnDisable, so texture callbacks reach this panel only
        // while it is enabled.
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;

        if (m_PicItemList.Count <= 0)
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject headGo = GameObject.Instantiate(m_HeadPrefab);
                RectTransform headRt = headGo.GetComponent<RectTransform>();
                headRt.SetParent(m_ItemPicRoot);
                // The new item's position, scale and rotation are reset after SetParent so it sits
                // at the layout origin of its root.
                headRt.anchoredPosition3D = Vector3.zero;
                headRt.localScale = Vector3.one;
                headRt.localEulerAngles = Vector3.zero;
                UIHeadSelectItem item = headGo.GetComponent<UIHeadSelectItem>();
                m_PicItemList.Add(item);
                headGo.SetActive(false);
            }
        }

        if (m_PhotoItemList.Count <= 0)
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject headGo = GameObject.Instantiate(m_HeadPrefab);
                RectTransform headRt = headGo.GetComponent<RectTransform>();
                headRt.SetParent(m_ItemPhotoRoot);
                headRt.anchoredPosition3D = Vector3.zero;
                headRt.localScale = Vector3.one;
                headRt.localEulerAngles = Vector3.zero;
                UIHeadSelectItem item = headGo.GetComponent<UIHeadSelectItem>();
                m_PhotoItemList.Add(item);
                headGo.SetActive(false);
            }
        }

        for (int i = 0; i < 6; i++)
        {
            m_PicItemList[i].gameObject.SetActive(true);
            m_PicItemList[i].SetItem(gameObject, i, null);
        }

        // Only the first six photos get a slot; with 8 photos, slots 0–5 show photos 0–5 and the
        // rest are not shown.
        m_PhotoCount = 0;
        if (PlayerSelf.Instance.m_PlayerInfo.Photos != null)
        {
            m_PhotoCount = PlayerSelf.Instance.m_PlayerInfo.Photos.Count;
        }
        for (int i = 0; i < 6; i++)
        {
            if (i < m_PhotoCount)
            {
                m_PhotoItemList[i].gameObject.SetActive(true);
                m_PhotoItemList[i].SetItem(gameObject, -1, PlayerSelf.Instance.m_PlayerInfo.Photos[i].url);
            }
            else
            {
                m_PhotoItemList[i].gameObject.SetActive(false);
                // Unused slots get an empty url, so a url lookup here or in OnImgLoadComplete
                // cannot match a photo from an earlier enable.
                m_PhotoItemList[i].SetItem(gameObject, -1, string.Empty);
            }
        }

        // Cleared first so the selection comes only from the current player info.
        m_CurrentSelectItem = null;
        SetCurrentSelection();
        m_CurrentTab = Tab.None;
        ToggleSelect(Tab.Pic);
    }

    /// <summary>
    /// A head index of 0 or more selects the picture slot at that index, so it must be below six.
    /// Otherwise a non-empty head url is matched against the photo slots. With no match, nothing is
    /// selected.
    /// </summary>
    void SetCurrentSelection()
    {
        int index = PlayerSelf.Instance.m_PlayerInfo.HeadImgIndex;
        string currentUrl = PlayerSelf.Instance.m_PlayerInfo.HeadImg;
        if (index >= 0)
        {
            SetSelectItem(m_PicItemList[index]);
        }
        else if (!string.IsNullOrEmpty(currentUrl))
        {
            UIHeadSelectItem photoItem = m_PhotoItemList.Find(s => s.ImgUrl.Equals(currentUrl));
            if (photoItem != null)
            {
                SetSelectItem(photoItem);
            }
        }
    }

    void OnDisable()
    {
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
    }

    void ToggleSelect(Tab tab)
    {
        SetTab(tab);
        SetContent(tab);
    }

    void SetTab(Tab tab)
    {
        SetToggleComs(m_TogglePic, tab == Tab.Pic);
        SetToggleComs(m_TogglePhoto, tab == Tab.Photo);
    }

    /// <summary>
    /// isOn is written only when it differs. Setting it fires the toggle listener, which calls
    /// ToggleSelect again. On that second pass the value already matches, so the loop stops. The
    /// active toggle is made non-interactable, so the user cannot switch it off and leave no tab.
    /// </summary>
    void SetToggleComs(Toggle toggle, bool isOn)
    {
        if (toggle.isOn != isOn)
        {
            toggle.isOn = isOn;
        }
        toggle.interactable = !isOn;
    }

    void SetContent(Tab tab)
    {
        if (m_CurrentTab != tab)
        {
            m_CurrentTab = tab;
            m_PicContent.SetActive(tab == Tab.Pic);
            m_PhotoContent.SetActive(tab == Tab.Photo);
            if (tab == Tab.Photo)
            {
                // The tip appears only on the photo tab when the player has no photos.
                m_NullPhotoTip.SetActive(m_PhotoCount <= 0);
            }
            else
            {
                m_NullPhotoTip.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Off events are ignored; turning the other toggle on handles the switch.
    /// </summary>
    void OnTogglePicChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelect(Tab.Pic);
        }
    }

    void OnTogglePhotoChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelect(Tab.Photo);
        }
    }

    void OnCloseClick(GameObject go)
    {
        UIRoleInfo.Instance.SetIsHeadSelect(false);
    }

    void OnConfirmClick(GameObject go)
    {
        int imgIndex = -1;
        string imgUrl = string.Empty;
        if (m_CurrentSelectItem != null)
        {
            imgIndex = m_CurrentSelectItem.ImgIndex;
            imgUrl = m_CurrentSelectItem.ImgUrl;
        }
        UIRoleInfo.Instance.SetHeadimgHandle(imgIndex, imgUrl);
        UIRoleInfo.Instance.SetIsHeadSelect(false);
    }
    /// <summary>
    /// Only the first photo slot whose url equals the loaded url receives the texture.
    /// </summary>
    void OnImgLoadComplete(string url, Texture2D texture)
    {
        if (m_PhotoItemList.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < m_PhotoItemList.Count; i++)
        {
            if (string.Compare(m_PhotoItemList[i].ImgUrl, url) == 0)
            {
                m_PhotoItemList[i].SetPhotoImg(texture);
                break;
            }
        }
    }

    /// <summary>
    /// Null is ignored. An item already flagged as selected is only recorded. Otherwise every item
    /// in the other pool is cleared, and in the item's own pool only the matching item is flagged
    /// and recorded.
    /// </summary>
    void SetSelectItem(UIHeadSelectItem item)
    {
        if (item != null)
        {
            if (item.Select)
            {
                m_CurrentSelectItem = item;
            }
            else
            {
                if (item.IsPic)
                {
                    for (int i = 0; i < m_PicItemList.Count; i++)
                    {
                        m_PicItemList[i].SetSelect(item == m_PicItemList[i]);
                        if (item == m_PicItemList[i])
                        {
                            m_CurrentSelectItem = item;
                        }
                    }
                    for (int i = 0; i < m_PhotoItemList.Count; i++)
                    {
                        m_PhotoItemList[i].SetSelect(false);
                    }
                }
                else
                {
                    for (int i = 0; i < m_PicItemList.Count; i++)
                    {
                        m_PicItemList[i].SetSelect(false);
                    }
                    for (int i = 0; i < m_PhotoItemList.Count; i++)
                    {
                        m_PhotoItemList[i].SetSelect(item == m_PhotoItemList[i]);
                        if (item == m_PhotoItemList[i])
                        {
                            m_CurrentSelectItem = item;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Input that is not a UIHeadSelectItem becomes null, and SetSelectItem ignores it.
    /// </summary>
    public void UIHeadSelectItemClick(object data)
    {
        UIHeadSelectItem item = data as UIHeadSelectItem;
        SetSelectItem(item);
    }
}
