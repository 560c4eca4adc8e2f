/*
 * Registers this view as the UIInGame window of Normal type when it wakes, and otherwise shows it
 * through the base class unchanged.
 */
using UnityEngine;
using UIFramework;

namespace Game
{
	/// <summary>
	/// 游戏中界面
	/// </summary>
	public class UIInGame : UIBase 
	{
		public override void InitWindowOnAwake()
		{
			base.InitWindowOnAwake();
			base.UIId = UIId.UIInGame;
			base.UIType = UIType.Normal;
		}
		
		public override void DoShowUI (Callback callback = null, ShowUIData data = null, bool playAni = true)
		{
			base.DoShowUI(callback, data, playAni);
		}
	}
}
