/*
 * Lists achievement targets using pooled items. Refresh clears the pool, resets the root position
 * and builds one entry per row of TargetMgr.TargetArray. Each entry is checked with
 * TargetMgr.TargetComplete against the player's TargetSign. Incomplete targets are laid out first,
 * then completed ones, each group in table order. While enabled, the list rebuilds on
 * GameLogic.onTargetChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using UIFramework;

public class UITarget : MonoBehaviour
{
    public UIFuliTargetItem m_TargetItemPrefab;
    public RectTransform m_ItemRoot;

    private UIObjectPool<UIFuliTargetItem> m_TargetItemPool;

    void Awake()
    {
        // The pool is built from the prefab with a count of 11, the same as the number of target
        // ids mapped in Refresh.
        m_TargetItemPool = new UIObjectPool<UIFuliTargetItem>(m_TargetItemPrefab, 11);
    }

    void OnEnable()
    {
        GameLogic.onTargetChanged += Refresh;
    }

    void OnDisable()
    {
        GameLogic.onTargetChanged -= Refresh;
    }

    public void Enter()
    {
        gameObject.SetActive(true);
        Refresh();
    }

    void Refresh()
    {
        // Earlier items are cleared through the pool before rebuilding, and the root's anchored
        // position goes back to zero.
        m_TargetItemPool.DestroyAll();
        m_ItemRoot.anchoredPosition = Vector2.zero;
        int length = TargetMgr.TargetArray.GetLength(0);

        List<UIFuliTargetItem.Item> gainedListData = new List<UIFuliTargetItem.Item>();
        List<UIFuliTargetItem.Item> listData = new List<UIFuliTargetItem.Item>();
        for (int i = 0; i < length; i++)
        {
            UIFuliTargetItem.Item data = new UIFuliTargetItem.Item();
            // Column 0 of a row is the target name and column 1 its reward.
            data.name = TargetMgr.TargetArray[i, 0];
            data.reward = TargetMgr.TargetArray[i, 1];
            // Row i maps to TARGET(i+1); rows past index 10 keep the default id.
            if (i == 0)
            {
                data.id = TargetMgr.TARGET1;
            }
            if (i == 1)
            {
                data.id = TargetMgr.TARGET2;
            }
            if (i == 2)
            {
                data.id = TargetMgr.TARGET3;
            }
            if (i == 3)
            {
                data.id = TargetMgr.TARGET4;
            }
            if (i == 4)
            {
                data.id = TargetMgr.TARGET5;
            }
            if (i == 5)
            {
                data.id = TargetMgr.TARGET6;
            }
            if (i == 6)
            {
                data.id = TargetMgr.TARGET7;
            }
            if (i == 7)
            {
                data.id = TargetMgr.TARGET8;
            }
            if (i == 8)
            {
                data.id = TargetMgr.TARGET9;
            }
            if (i == 9)
            {
                data.id = TargetMgr.TARGET10;
            }
            if (i == 10)
            {
                data.id = TargetMgr.TARGET11;
            }

            bool isComplete = TargetMgr.TargetComplete(PlayerSelf.Instance.m_PlayerInfo.TargetSign, data.id);
            // State 1 marks a completed target and 0 an open one.
            data.state = isComplete ? 1 : 0;
            if (isComplete)
            {
                gainedListData.Add(data);
            }
            else
            {
                listData.Add(data);
            }
        }

        // With 4 rows where only row 1 is complete, listData holds rows 0, 2 and 3 and
        // gainedListData holds row 1. Items 0–2 show rows 0, 2 and 3, and item 3 shows
        // gainedListData[3 - 3], which is row 1.
        for (int i = 0; i < length; i++)
        {
            UIFuliTargetItem item = m_TargetItemPool.Get(true);
            item.transform.SetParent(m_ItemRoot.transform);
            // The transform is reset after reparenting so the item starts with a clean local
            // transform under the root.
            UIObjectPoolUtil.ResetTransform(item.transform);
            if (i < listData.Count)
            {
                item.SetItem(gameObject, listData[i]);
            }
            else
            {
                item.SetItem(gameObject, gainedListData[i - listData.Count]);
            }
        }
        gainedListData.Clear();
        listData.Clear();
    }

    public void Exit()
    {
        gameObject.SetActive(false);
    }
}
