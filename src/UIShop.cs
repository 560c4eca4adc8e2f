/*
 * Shop window that previews a snake through a separately tagged camera and lets the player share.
 * DoShowUI enables the camera tagged ShopCamera and its child of the same name, then initialises
 * the child's ShopSnake with sharedSkinId. OnClose disables both and destroys this window. A
 * successful share shows a tip, closes the shop and sends a custom analytics event that records
 * the platform.
 */
using UnityEngine;
using UIFramework;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShareData
{
    public int skinId;
}

public class UIShop : UIBase
{
    public Button btnLeft;
    public Button btnRight;
    public Button btnUse;
    public Button btnBuy;
    public Button btnClose;
    public Button btnShare;

    public Transform tips;

    private int curSkinIndex;

    private ShopSnake shopSnake;

    private int shopSkinCount;
    private List<SnakeSkin> shopSkinList = new List<SnakeSkin>();

	/// <summary>
	/// Skin id passed to InitSnake each time the shop opens; it starts at 1.
	/// </summary>
	private int sharedSkinId = 1;   // 初始一种皮肤

    public override void InitWindowOnAwake()
    {
		base.InitWindowOnAwake();
        UIId = UIId.UIShop;
        UIType = UIType.Dialog;

        EventTriggerListener.Get(btnClose.gameObject).onClick = OnClose;
        EventTriggerListener.Get(btnShare.gameObject).onClick = OnShare;
    }

    public override void DoShowUI(Callback callback = null, ShowUIData data = null, bool playAni = true)
    {
        base.DoShowUI(callback, data, playAni);

        //打开shopCamera，并添加一个商店蛇
        GameObject shopCamera = GameObject.FindGameObjectWithTag("ShopCamera").transform.FindChild("ShopCamera").gameObject;
        GameObject.FindGameObjectWithTag("ShopCamera").GetComponent<Camera>().enabled = true;
        shopCamera.SetActive(true);
        shopSnake = shopCamera.GetComponentInChildren<ShopSnake>();
        shopSnake.InitSnake(sharedSkinId);
    }

    private void OnClose(GameObject go)
    {
        //关闭shopCamera
        GameObject.FindGameObjectWithTag("ShopCamera").GetComponent<Camera>().enabled = false;
        GameObject.FindGameObjectWithTag("ShopCamera").transform.FindChild("ShopCamera").gameObject.SetActive(false);

        // The window destroys its own GameObject rather than hiding through UIManager.
        Destroy(gameObject);
    }

    private void OnBuy(GameObject go)
    {

    }

    private void OnUse(GameObject go)
    {

    }

	// 分享
    private void OnShare(GameObject go)
    {
		ShareControl.control.ShowShearView(shareCallback, "我在蛇蛇大乱斗，快来和我一起变成宇宙第一的蛇蛇吧。");
    }

	private void shareCallback(bool success, string platform)
	{
		// A failed share leaves the shop open and shows no tip.
		if (success)
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips,
				data: new ShowUIData() { m_Data = "分享成功"});


			OnClose(null);

			// The platform reported by the share callback is sent as the only event parameter.
			var tdData = new System.Collections.Generic.Dictionary<string, object>
			{
				{"分享平台", platform}
			};
			TDController.sendCustomEvent("游戏分享", tdData);
		}
	}
}
