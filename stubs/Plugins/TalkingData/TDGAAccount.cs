// Stand-in for TalkingData's player account: it logs the account details it is given.
using UnityEngine;

public class TDGAAccount
{
    private string m_AccountId;

    private TDGAAccount(string accountId)
    {
        m_AccountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        // Only logs here, whereas TalkingData records the account for its analytics.
        Debug.Log("TalkingData account: " + accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountName(string accountName)
    {
        Debug.Log(string.Format("TalkingData account {0} name: {1}", m_AccountId, accountName));
    }

    public void SetLevel(int level)
    {
        Debug.Log(string.Format("TalkingData account {0} level: {1}", m_AccountId, level));
    }
}
