/*
 * Pooled map marker. Reset turns off its flash for reuse, Init sets colour and flash, SyncPos
 * places, scales and recolours it, and SyncState toggles it active only when the state differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapSpot : MonoBehaviour,IPoolableObject
{

	public Image m_PieceImg;
	public GameObject m_FlashObj;

	public UIMapSpot ()
	{
	}

	public void Reset ()
	{
		m_FlashObj.SetActive(false);
	}

	public void Init (Color color,bool flash = false)
	{
		m_PieceImg.color = color;
		m_FlashObj.SetActive(flash);
	}


	public void SyncPos(Vector3 pos,float scale,Color color)
	{
		transform.localPosition = pos;
		transform.localScale = Vector3.one*scale;
		m_PieceImg.color = color;
	}

	public void SyncState(bool visible)
	{
		if(gameObject.activeInHierarchy!=visible)
		{
			gameObject.SetActive(visible);
		}
	}

}
