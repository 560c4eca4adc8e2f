/*
 * Clickable name row for one viewer. SetItem stores the user id, the name and the owning object. A
 * touch sends OnViewerItemClick with this row to that object, and no error is raised if nothing
 * handles it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIViewerItem : MonoBehaviour
{
    public Image m_Touch;
    public Text m_TxtName;        

    private GameObject m_ParentObj;
    public uint UserId { get; private set; }

    void Awake()
    {
        UIFramework.EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;        
    }

    public void SetItem(uint userId, string name, GameObject belongTo)
    {
        UserId = userId;
        m_TxtName.text = name;
        m_ParentObj = belongTo;
    }

    void OnTouchClick(GameObject go)
    {
        if (m_ParentObj != null)
        {
            m_ParentObj.SendMessage("OnViewerItemClick", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
