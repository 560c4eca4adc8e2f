/*
 * Acts as a pooled row in the bag's prop list, showing one prop's icon, name, price and currency
 * icon. A tap sends OnBagPropItemClick, with this row as the argument, to the owner object given
 * in SetItem.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIBagPropItem : MonoBehaviour, IPoolableObject
{
    public Image m_PropIcon;
    public GameObject m_GoldIcon;
    public GameObject m_DiamondIcon;
    public Text m_TxtPropName;
    public Text m_TxtMoneyValue;
    public Image m_Touch;

    private GameObject m_ParentObj;

    public int EditId
    {
        get; set;
    }

    private void Awake()
    {
        UIFramework.EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
    }

    /// <summary>
    /// Clears the id and owner, so a reused row ignores taps until SetItem runs again.
    /// </summary>
    public void Reset()
    {
        EditId = 0;
        m_ParentObj = null;
    }

    public void SetItem(int id, GameObject belongTo)
    {
        m_ParentObj = belongTo;
        EditId = id;
        var data = DataCache.GetPropsById(id);
        if (data != null)
        {
            m_PropIcon.sprite = GameResMgr.Instance.GetDynamicSprite(data.icon);
            m_GoldIcon.SetActive(data.moneytype == 1);
            m_DiamondIcon.SetActive(data.moneytype == 2);
            m_TxtPropName.text = data.name;
            m_TxtMoneyValue.text = data.money.ToString();
        }
    }

    private void OnTouchClick(GameObject go)
    {
        if (m_ParentObj != null)
        {
            // SendMessageUpwards looks for the method on the owner object and its ancestors.
            m_ParentObj.SendMessageUpwards("OnBagPropItemClick", this);
        }
    }
}
