/*
 * Shows the points gained after a match, using a plain panel or a rank-up panel. The rank-up panel
 * is chosen when the gain carries the player past the current rank's upper score. The widget then
 * fades itself out through the Hide coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWidgetJF : MonoBehaviour 
{
    public GameObject m_NormalPanel;
    public GameObject m_UpgradePanel;

    //不升级
    public Text m_TxtJFGain;

    //可升段
    public Text m_TxtJFGainUp;
    public Text m_TxtUpTo;
    public Image m_DuanWeiFlag;
    public Image m_DuanWeiLevel;

    public CanvasGroup m_CGroup;

    /// <summary>
    /// 展示增加积分
    /// </summary>
    /// <param name="jfAdd"></param>
    public void Show(int jfAdd)
    {
        // A gain of zero or less hides the widget and shows nothing.
        if (jfAdd <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        m_CGroup.alpha = 1;

        //当前段位最大值
        int lastScore = PlayerSelf.Instance.lastMatchScore;
        DataDuanWei lastDuanWei = DataCache.GetDuanWeiByScore(lastScore);
        int curScore = lastScore + jfAdd;
        bool upDuanWei = false;

        // For example, a score of 950 in a rank whose jifenMax is 1000, plus a gain of 60, gives
        // 1010. The rank-up panel then shows the rank for 1010.
        if (curScore > lastDuanWei.jifenMax)
        {
            upDuanWei = true;
        }

        m_NormalPanel.SetActive(!upDuanWei);
        m_UpgradePanel.SetActive(upDuanWei);

        if (upDuanWei)
        {
            m_TxtJFGainUp.text = string.Format("x {0}", jfAdd);
            DataDuanWei curDuanWei = DataCache.GetDuanWeiByScore(curScore);
            if (curDuanWei != null)
            {
                m_TxtUpTo.text = curDuanWei.name;
                m_DuanWeiFlag.sprite = GameResMgr.Instance.GetDuanWeiFlag(curDuanWei.bType);
                m_DuanWeiLevel.sprite = GameResMgr.Instance.GetDuanWeiLevel(curDuanWei.sType);
                m_DuanWeiLevel.SetNativeSize();
            }
        }
        else
        {
            m_TxtJFGain.text = string.Format("x {0}", jfAdd);
        }


      
        // Restarting cancels an earlier fade, so a second Show during the fade keeps the widget at
        // full alpha for another 2 seconds.
        StopAllCoroutines();
        StartCoroutine(Hide(2));
    }

    IEnumerator Hide(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Alpha runs on a 0–255 scale and drops by 500 per second, so after the wait the fade
        // lasts about 0.51 seconds. The object stays active at alpha 0.
        float alpha = 255;
        
        while (alpha > 0)
        {
            m_CGroup.alpha = alpha / 255;
            yield return new WaitForEndOfFrame();
            alpha -= Time.deltaTime * 500;
        }
        m_CGroup.alpha = 0;
    }


    void Update()
    { 
       
    }
}
