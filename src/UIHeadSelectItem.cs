/*
 * Represents one selectable head-image entry in a picker. SetItem shows either a local sprite
 * chosen by a non-negative index or a texture loaded by URL. SetSelect toggles the background and
 * flag objects. A tap passes this item to the parent object through SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UIFramework;
public class UIHeadSelectItem : MonoBehaviour {
    public GameObject m_BgNormal;
    public GameObject m_BgSelect;
    public GameObject m_SelectFlag;
    public Image m_Icon;
    public RawImage m_TextureLocate;
    public Image m_Touch;
    GameObject m_Parent;
    public bool Select {
        get;private set;
    } 
    public string ImgUrl{get;private set;}
    public int ImgIndex{get;private set;}
    void Awake()
    {
        // Tap handling is wired once in Awake, so m_Touch must be assigned before the object
        // wakes.
        EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
    }
    public void SetItem(GameObject parent,int index, string url)
    {
        m_Parent = parent;
        ImgIndex = index;
        ImgUrl = url;

        // Both image views are hidden first, so a reused item never shows a stale picture.
        m_Icon.gameObject.SetActive(false);
        m_TextureLocate.gameObject.SetActive(false);
        if (index >= 0)
        {
            m_Icon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(index);
            m_Icon.gameObject.SetActive(true);
        }
        else if (!string.IsNullOrEmpty(url))
        {
            RoleHeadImgMgr.ImgData data = RoleHeadImgMgr.Instance.GetImgData(url);
            if (data != null)
            {
                SetPhotoImg(data.texture);
            }
            else
            {
                // If the URL is not cached, a load is requested and the item stays blank until
                // SetPhotoImg is called with the texture.
                RoleHeadImgMgr.Instance.LoadImgRequest(url, false);
            } 
        }
    }


    public void SetPhotoImg(Texture2D texture)
    {
        // A null texture leaves the current display unchanged.
        if (texture != null)
        {
            m_TextureLocate.texture = texture;
            m_TextureLocate.gameObject.SetActive(true);
        }
    }
    IEnumerator ReplaceTexture(Texture2D  texture)
    {
        // Waits until the end of the frame before swapping the texture.
        yield return new WaitForEndOfFrame();
        if (texture != null)
        {
            m_TextureLocate.texture = texture;
            m_TextureLocate.gameObject.SetActive(true);
        }
    }

    public void SetSelect(bool select)
    {
        Select = select;
        m_BgNormal.SetActive(!select);
        m_SelectFlag.SetActive(select);
        m_BgSelect.SetActive(select);
    }
    public bool IsPic
    {
        // A negative index marks a URL photo, so IsPic is true only for local images.
        get { return ImgIndex >= 0; }
    }
    void OnTouchClick(GameObject go)
    {
        if (m_Parent != null) 
        {
            // Nothing is sent if SetItem was never called. If the parent has no
            // UIHeadSelectItemClick method, the click is silently ignored.
            m_Parent.SendMessage("UIHeadSelectItemClick",this,SendMessageOptions.DontRequireReceiver);
        }
    }
}
