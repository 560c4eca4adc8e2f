/*
 * Static front for the TalkingData game analytics calls. SetAccount creates the account that
 * LevelUp updates, while events and purchases go straight to the library.
 */
using UnityEngine;
using System.Collections.Generic;

public class TDController
{
	static TDGAAccount acc;
    //初始化统计控制器
    public static void SetAccount(string account, string name = "")
    {
        // The account is keyed by the device id from TalkingDataGA, and its name is set from the
        // name argument.
        acc = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
        acc.SetAccountName(name);
    }

    //计算自定义事件
    public static void sendCustomEvent(string eventName, Dictionary<string, object> dic = null)
    {
        // A null dictionary is replaced by a one-entry placeholder {"empty": 0}, so the event
        // always carries a dictionary.
        if (dic == null)
        {
            dic = new Dictionary<string, object>();
            dic.Add("empty", 0);
        }
        TalkingDataGA.OnEvent(eventName, dic);
    }

    //统计虚拟币购买
    public static void purchaseItem(string item, int num, int money, bool isGold)
    {
        // Only gold purchases carry a cost; any other purchase is recorded with cost 0.
        float cost = isGold ? (float)money : 0;
        TDGAItem.OnPurchase(item, num, cost);
    }

    //统计角色升级
    public static void LevelUp(int level)
    {
        // This does nothing until SetAccount has run.
        if (acc != null)
        {
            acc.SetLevel(level);
        }
    }
}
