// Stand-in for TalkingData's virtual item purchases: it logs the purchases it is given.
using UnityEngine;

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        Debug.Log(string.Format("TalkingData purchase {0} x{1} for {2}", item, itemNumber, priceInVirtualCurrency));
    }
}
