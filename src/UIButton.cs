/*
 * Forwards pointer press and release on this object to the onDown and onUp callbacks, skipping any
 * callback that is unset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class UIButton : EventTrigger
{
	public Action onDown;
	public Action onUp;

    public override void OnPointerDown(PointerEventData eventData)
	{
		if(onDown != null)
		{
			onDown();
		}
	}

    public override void OnPointerUp(PointerEventData eventData)
	{
		if(onUp != null)
		{
			onUp();
		}
	}
}
