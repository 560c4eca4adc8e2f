/*
 * Loads UI prefabs from Resources, instantiates each under a layer root chosen by its UIType, and
 * tracks which UIs exist, which are shown and which form the back-navigation history. ShowUI
 * either defers itself to a coroutine or runs ReadyShowUI (create or reuse, bring to front, update
 * history, reset) and then RealShowUI (replace the current Normal UI, register as shown, start
 * showing). At most one Normal UI is current; showing or hiding a Normal UI also hides every shown
 * Dialog at once. The history is a stack of Normal UIs, each remembering the id of the UI before
 * it, which ReturnBack uses to hide the current one and reshow the previous one. The seven layer
 * roots are found by name in Awake, so they must exist in the scene.
 */
#region
using UIFramework;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
#endregion

namespace UIFramework
{
    /// <summary>
    /// UI manager, responsible for loading UI prefabs from the Resources folder and showing or hiding them.
    /// </summary>
    public class UIManager : SingletonMonoAllScene<UIManager>
    {
        private class OpenUIParam
        {
            public UIId id;
            public Callback callback;
            public ShowUIData showData;
            public bool pushToHistory;
            public bool resetUI;
            public bool playAni;
            public float delayTime;
        }

        /// <summary>
        /// 对话框UI关闭事件
        /// </summary>
        public static event Action<UIId> OnDialogUIClosed;

        private RectTransform m_FixedUIRoot;
        private RectTransform m_NormalUIRoot;
        private RectTransform m_TopBarUIRoot;
        private RectTransform m_DialogUIRoot;
        private RectTransform m_GuideUIRoot;
        private RectTransform m_SystemTipUIRoot;
        private RectTransform m_SystemDlgUIRoot;

        private UIBase m_CurNormalUI;
        private Canvas m_RootCanvas;

        private OpenUIParam m_DelayOpen = null;

        /// <summary>
        /// Prefab cache filled by PreLoadUI or on first show; it survives InitUIManager, which
        /// clears only the instance and history tracking.
        /// </summary>
        private Dictionary<UIId, GameObject> m_UIPrefabMap = new Dictionary<UIId, GameObject>();
        /// <summary>
        /// Every instance created so far, shown or hidden; later shows reuse the entry instead of
        /// instantiating again.
        /// </summary>
        private Dictionary<UIId, UIBase> m_AllUIs = new Dictionary<UIId, UIBase>();
        /// <summary>
        /// Subset currently shown: RealShowUI adds entries, HideUI and HideUIImmediately remove
        /// them.
        /// </summary>
        private Dictionary<UIId, UIBase> m_ShownUIs = new Dictionary<UIId, UIBase>();
        /// <summary>
        /// Back-navigation stack of Normal UIs only; RefreshReturnHistory pushes, HideUI pops down
        /// past an entry.
        /// </summary>
        private Stack<UIBase> m_UIHistory = new Stack<UIBase>();

        public override void Awake()
        {
            base.Awake();
            InitUIManager();
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so a missing or inactive root makes the
        /// chained GetComponent throw a NullReferenceException.
        /// </summary>
        private void InitUIManager()
        {
            m_AllUIs.Clear();
            m_ShownUIs.Clear();
            m_UIHistory.Clear();
            m_CurNormalUI = null;

            m_FixedUIRoot = GameObject.Find("FixedUIRoot").GetComponent<RectTransform>(); ;
            m_NormalUIRoot = GameObject.Find("NormalUIRoot").GetComponent<RectTransform>();
            m_TopBarUIRoot = GameObject.Find("TopBarUIRoot").GetComponent<RectTransform>();
            m_DialogUIRoot = GameObject.Find("DialogUIRoot").GetComponent<RectTransform>();
            m_GuideUIRoot = GameObject.Find("GuideUIRoot").GetComponent<RectTransform>();
            m_SystemTipUIRoot = GameObject.Find("SystemTipUIRoot").GetComponent<RectTransform>();
            m_SystemDlgUIRoot = GameObject.Find("SystemDlgUIRoot").GetComponent<RectTransform>();

            //获取根canvas
            m_RootCanvas = GetComponent<Canvas>();

            m_DelayOpen = null;
        }

        /// <summary>
        /// 预加载UI
        /// </summary>
        /// <param name="id">UIID</param>
        public void PreLoadUI(UIId id)
        {
            // Ids already cached are skipped; a prefab that fails to load is not cached, and an id
            // absent from UIDefine makes the indexer throw.
            if (!m_UIPrefabMap.ContainsKey(id))
            {
                string uiPrefabName = UIDefine.m_UIPrefabName[id];
                string str = "Prefabs/UI/" + uiPrefabName;
                GameObject obj = Resources.Load<GameObject>(str);
                if (obj != null)
                {
                    m_UIPrefabMap.Add(id, obj);
                }
            }
        }

        public void ReturnBack()
        {
            // Acts only when a Normal UI is shown and is in history (it was opened with
            // pushToHistory while another Normal UI was current); otherwise nothing happens.
            if (m_CurNormalUI == null || !m_CurNormalUI.isShown)
            {
                return;
            }

            if (!m_UIHistory.Contains(m_CurNormalUI))
            {
                return;
            }

            if (m_CurNormalUI.m_PreUIId != UIId.None)
            {
                UIId id = m_CurNormalUI.m_PreUIId;
                // The previous UI appears from the hide-completion callback, so only after the
                // current one finishes hiding; it is shown without a history push, without reset
                // and without animation.
                HideUI(m_CurNormalUI.UIId, () => {
                    ShowUI(id, null, null, false, false, false);
                });
            }
            else
            {
                Debug.LogError(string.Format("Current UI {0} has no preUI", m_CurNormalUI.UIId));
            }
        }

        /// <summary>
        /// 显示UI
        /// </summary>
        /// <param name="id">UIId</param>
        /// <param name="callback">回调</param>
        /// <param name="data">数据</param>
        /// <param name="pushToHistory">设置返回记录</param>
        /// <param name="resetUI">重置UI</param>
        /// <param name="playAni">播放动画</param>
        /// <param name="delay">延迟时间</param>
        public UIBase ShowUI(UIId id, Callback callback = null, ShowUIData data = null,
            bool pushToHistory = false, bool resetUI = true, bool playAni = true, float delay = 0)
        {
            // With a delay the UI is created later by DelayShowUI and null is returned, so a
            // delayed call cannot hand back the instance.
            if (delay > 0)
            {
                StartCoroutine(DelayShowUI(id, callback, data, pushToHistory, resetUI, playAni, delay));
                return null;
            }

            UIBase ui = ReadyShowUI(id, pushToHistory, resetUI);
            if (ui != null)
            {
                RealShowUI(ui, callback, data, playAni);
            }
            return ui;
        }

        /// <summary>
        /// Repeats the immediate path after the wait; being a coroutine on this manager, it is
        /// dropped if the manager is destroyed or its GameObject deactivated first.
        /// </summary>
        IEnumerator DelayShowUI(UIId id, Callback callback = null, ShowUIData data = null,
            bool pushToHistory = false, bool resetUI = true, bool playAni = true, float delay = 0)
        {
            yield return new WaitForSeconds(delay);

            UIBase ui = ReadyShowUI(id, pushToHistory, resetUI);
            if (ui != null)
            {
                RealShowUI(ui, callback, data, playAni);
            }
        }

        /// <summary>
        /// Returns null when the id is not in UIDefine, the prefab is missing, it has no UIBase, or
        /// its UIType gives no root; a freshly created instance is always reset.
        /// </summary>
        public UIBase ReadyShowUI(UIId id, bool pushToHistory = false, bool resetUI = true)
        {
            UIBase ui = GetUIExist(id);
            if (ui == null)
            {
                if (UIDefine.m_UIPrefabName.ContainsKey(id))
                {
                    GameObject prefab = null;
                    string uiPrefabName = UIDefine.m_UIPrefabName[id];
                    // Loads and caches on first use; a failed load is not cached and is retried on
                    // the next show.
                    if (!m_UIPrefabMap.TryGetValue(id, out prefab))
                    {
                        string str = "Prefabs/UI/" + uiPrefabName;
                        prefab = Resources.Load<GameObject>(str);
                        if (prefab != null)
                        {
                            m_UIPrefabMap.Add(id, prefab);
                        }
                        else
                        {
                            Debug.LogError("Cant find uiprefab with name : " + str);
                        }
                    }

                    if (prefab != null)
                    {
                        GameObject uiInstance = GameObject.Instantiate(prefab);
                        // Renaming drops the "(Clone)" suffix Unity adds to instantiated objects.
                        uiInstance.name = uiPrefabName;
                        ui = uiInstance.GetComponent<UIBase>();

                        if (ui == null)
                        {
                            Debug.LogError(string.Format("UI Prefab {0} is not a UIBase", uiPrefabName));
                            GameObject.Destroy(uiInstance);
                            return null;
                        }

                        // UIType None yields no root; the instance is destroyed and nothing is
                        // recorded.
                        RectTransform root = GetUIRoot(ui);
                        if (root == null)
                        {
                            GameObject.Destroy(uiInstance);
                            return null;
                        }
                        Rect rect = root.GetComponent<RectTransform>().rect;

                        //set a parent
                        RectTransform uiTransform = ui.GetComponent<RectTransform>();

                        // SetParent keeps world position by default, so position, scale and
                        // rotation are then reset so the UI sits at the root's origin.
                        uiTransform.SetParent(root);
                        uiTransform.anchoredPosition3D = Vector3.zero;

                        uiTransform.localScale = Vector3.one;
                        uiTransform.localEulerAngles = Vector3.zero;

                        // Matches the root's rect on both axes, e.g. a 1920x1080 root rect yields
                        // a 1920x1080 UI whatever its anchors.
                        uiTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
                        uiTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);

                        m_AllUIs[id] = ui;
                    }
                    else
                    {
                        return null;
                    }
                }
                // Reached with ui null only when the id has no entry in UIDefine.
                if (ui == null)
                {
                    return null;
                }
                // New instances are always activated and reset, whatever the caller passed as
                // resetUI.
                resetUI = true;
            }

            RectTransform ut = ui.GetComponent<RectTransform>();
            if (ut != null)
            {
                // Last sibling draws on top of the other UIs under the same root.
                ut.SetAsLastSibling();
            }

            //调整返回记录
            RefreshReturnHistory(ui, pushToHistory);

            // With resetUI false an existing UI is neither activated nor reset here.
            if (resetUI)
            {
                ui.gameObject.SetActive(true);
                ui.ResetUI();
            }

            return ui;
        }

        public void RealShowUI(UIBase ui, Callback callback, ShowUIData data, bool playAni = true)
        {
            // Showing a Normal UI while another is current hides the old one and every shown
            // Dialog at once, without animation; showing the current Normal UI again hides it
            // immediately and then re-registers and shows it.
            if (m_CurNormalUI != null && ui.UIType == UIType.Normal)
            {
                HideUIImmediately(m_CurNormalUI.UIId);
                m_CurNormalUI = null;
                HideAllDialogsImmediately();
            }

            // Non-Normal types are registered as shown without touching the current Normal UI.
            m_ShownUIs[ui.UIId] = ui;
            if (ui.UIType == UIType.Normal)
            {
                m_CurNormalUI = ui;
            }

            ui.DoShowUI(callback, data, playAni);
        }
        
        /// <summary>
        /// Runs from ReadyShowUI before RealShowUI replaces m_CurNormalUI, so the UI still current
        /// at that moment becomes the new one's m_PreUIId.
        /// </summary>
        private void RefreshReturnHistory(UIBase ui, bool pushToHistory)
        {
            if (ui.UIType != UIType.Normal)
            {
                return;
            }

            //当本次打开的UI已经处于历史UI时
            if (m_UIHistory.Contains(ui))
            {
                // Reopening a UI already in history pops everything above it: pushed A, B, C (C on
                // top) and reopening A leaves A on top.
                while (m_UIHistory.Count > 0 && m_UIHistory.Peek().UIId != ui.UIId)
                {
                    m_UIHistory.Pop();
                }
            }

            if (!pushToHistory)
            {
                return;
            }

            // Already on top: nothing is pushed, so reopening the top entry does not add a
            // duplicate.
            if (m_UIHistory.Count > 0 && m_UIHistory.Peek().UIId == ui.UIId)
            {
            }
            else
            {
                // With no current Normal UI nothing is pushed, so a UI opened then is not in
                // history and ReturnBack ignores it.
                if (m_CurNormalUI != null)
                {
                    // m_PreUIId is set only when pushing and stays on the instance, which is
                    // reused across shows.
                    ui.m_PreUIId = m_CurNormalUI.UIId;
                    m_UIHistory.Push(ui);
                }
            }
        }

        /// <summary>
        /// 根据UIId隐藏一个UI
        /// </summary>
        /// <param name="id">UIId</param>
        public void HideUI(UIId id, Action onComplete = null)
        {
            // Ids not currently shown are ignored, and onComplete is then never called.
            UIBase ui = GetUIShown(id);
            if (ui != null)
            {
                // Pops the stack down to and including this UI, so entries pushed after it leave
                // history too.
                if (m_UIHistory.Contains(ui))
                {
                    while (m_UIHistory.Count > 0 && m_UIHistory.Peek().UIId != ui.UIId)
                    {
                        m_UIHistory.Pop();
                    }
                    if (m_UIHistory.Count > 0 && m_UIHistory.Peek().UIId == ui.UIId)
                    {
                        m_UIHistory.Pop();
                    }
                }

                // Unregistered before DoHideUI starts, so the UI no longer counts as shown while
                // it hides.
                m_ShownUIs.Remove(id);

                // Hiding the current Normal UI leaves none current and takes every shown Dialog
                // down immediately.
                if (ui.UIType == UIType.Normal)
                {
                    m_CurNormalUI = null;
                    HideAllDialogsImmediately();
                }
                ui.DoHideUI(onComplete);
            }
        }

        private void HideUIImmediately(UIId id)
        {
            UIBase ui = GetUIShown(id);
            if (ui != null)
            {
                m_ShownUIs.Remove(id);
                ui.DoHideUIImmediately();
            }
        }

        private void HideAllDialogsImmediately()
        {
            // Ids are collected first because HideUIImmediately removes from m_ShownUIs, and a
            // Dictionary cannot change while it is enumerated.
            List<UIId> temp = new List<UIId>();
            foreach (var pair in m_ShownUIs)
            {
                if (pair.Value.UIType == UIType.Dialog)
                {
                    temp.Add(pair.Key);
                }
            }

            for (int i = 0; i < temp.Count; i++)
            {
                HideUIImmediately(temp[i]);
            }
        }

        public UIBase GetTargetUI(UIId id)
        {
            return GetUIExist(id);
        }

        public UIBase GetTargetShownUI(UIId id)
        {
            return GetUIShown(id);
        }

        private UIBase GetUIShown(UIId id)
        {
            if (m_ShownUIs.ContainsKey(id))
            {
                return m_ShownUIs[id];
            }
            return null;
        }

        private UIBase GetUIExist(UIId id)
        {
            if (m_AllUIs.ContainsKey(id))
            {
                return m_AllUIs[id];
            }
            return null;
        }

        /// <summary>
        /// Returns null for None (after logging an error) and for any value not listed.
        /// </summary>
        private RectTransform GetUIRoot(UIBase ui)
        {
            RectTransform root = null;
            switch (ui.UIType)
            {
                case UIType.None:
                    Debug.LogError(string.Format("UI {0} must be set UIType without none!", ui.name));
                    break;
                case UIType.Fixed:
                    root = m_FixedUIRoot;
                    break;
                case UIType.Normal:
                    root = m_NormalUIRoot;
                    break;
                case UIType.TopBar:
                    root = m_TopBarUIRoot;
                    break;
                case UIType.Dialog:
                    root = m_DialogUIRoot;
                    break;
                case UIType.Guide:
                    root = m_GuideUIRoot;
                    break;
                case UIType.SystemTip:
                    root = m_SystemTipUIRoot;
                    break;
                case UIType.SystemDlg:
                    root = m_SystemDlgUIRoot;
                    break;
            }
            return root;
        }

        public Canvas RootCanvas
        {
            get
            {
                return m_RootCanvas;
            }
        }

        /// <summary>
        /// Unity message after a scene loads: points the root canvas at the new scene's UICamera
        /// object when one exists; exceptions are logged, not rethrown.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            try
            {
                GameObject uiCameraObj = GameObject.Find("UICamera");
                if (uiCameraObj != null)
                {
                    SingletonMonoAllScene<UIManager>.Instance.RootCanvas.worldCamera = uiCameraObj.GetComponent<Camera>();
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
