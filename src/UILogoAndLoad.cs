/*
 * Registers the logo and loading screen with the UI framework as a Normal-type window.
 */
using UnityEngine;
using UIFramework;

/// <summary>
/// Login logo 和加载界面
/// </summary>
public class UILogoAndLoad : UIBase
{
	public UILogoAndLoad ()
 	{
 	}
 	
		public override void InitWindowOnAwake ()
		{
		    
			UIId = UIId.UILogoAndLoad;
			UIType =UIType.Normal;
			 

		}
}
