/*
 * Base for game windows that shows and hides them, with optional animation and hooks for
 * subclasses. DoShowUI stores the caller's callback and data, activates the object and runs
 * OnShowBeforeAni. It then runs OnShowAfterAni either when the animator's open state machine
 * reports the open animation done, or at once. DoHideUI deactivates the window, runs OnHide, then
 * reports to either its own completion action or the stored callback; DoHideUIImmediately only
 * deactivates and runs OnHide.
 */
using UnityEngine;
using System.Collections;
using System;

namespace UIFramework
{
    public class UIBase : MonoBehaviour
    {
        [HideInInspector]
        public bool IsLock;
        private UIId m_UIId;
        private UIType m_UIType;
        [HideInInspector]
        public UIId m_PreUIId;

        protected object m_ShowData;
        protected Callback m_Callback;
        private Action m_OnCloseComplete;

        public string m_OpenAniName = "UIOpen";
        public string m_CloseAniName = "UIClose";
        //UI是否正在显示 
        public bool isShown { get; private set; }
        public UIId UIId { get { return m_UIId; } set { m_UIId = value; } }
        public UIType UIType { get { return m_UIType; } set { m_UIType = value; } }
        #region Mono Function
        protected virtual void Awake()
        {
            InitWindowOnAwake();
        }
        #endregion
        #region Public API
        public virtual void DoShowUI(Callback callback = null,ShowUIData data = null,bool playAni = true)
        {
            //整个显示过程中不能被中断,无论是因为其他ui关闭还是播放上一个关闭动画
            StopAllCoroutines();
            isShown = true;
            m_Callback = callback;
            m_ShowData = data;
            this.gameObject.SetActive(true);
            OnShowBeforeAni();

            if (playAni)
            {
                Animator ani = GetComponent<Animator>();
                // OnShowAfterAni runs within this same call when playAni is false, there is no
                // Animator, the open animation name is empty or the animator has no
                // UIOpenStateMachine.
                if (ani != null && !string.IsNullOrEmpty(m_OpenAniName))
                {
                    UIOpenStateMachine openSM = GetTargetSM(ani, true) as UIOpenStateMachine;
                    if (null != openSM)
                    {
                        openSM.PlayAnimation(ani, m_OpenAniName,
                            () =>
                            {
                                Debug.Log(string.Format("Ani {0} complete", m_OpenAniName));
                                OnShowAfterAni();
                            });
                        // Returning here leaves OnShowAfterAni to the completion callback, so it
                        // runs once either way.
                        return;
                    }
                }
            }

            OnShowAfterAni();
        }

        

        System.Collections.IEnumerator DelayShowAfterAni()
        {
            //为什么要延迟一帧？整个界面的创建和加载会在一帧内完成，但其中的控件状态可能还没有赋值好，这时切动画就会出问题
            yield return new WaitForEndOfFrame();
            OnShowAfterAni();
        }


        public void DoHideUI(Action onComplete = null)
        {
            // Hiding a window that is not shown does nothing, so a second call cannot run OnHide
            // or the callback twice.
            if (isShown)
            {
                isShown = false;
                IsLock = true;

                m_OnCloseComplete = onComplete;
                // A completion action takes the place of the stored callback: m_Callback is
                // cleared so DealCallback below does nothing.
                if(m_OnCloseComplete != null)
                {
                    m_Callback = null;
                }
                gameObject.SetActive(false);
                // OnHide runs here after the object is deactivated, but in DoHideUIImmediately it
                // runs before.
                OnHide();

                if(m_OnCloseComplete != null)
                {
                    m_OnCloseComplete();
                }

                DealCallback();
            }
           
        }

        /// <summary>
        /// 直接关闭UI，无视关闭动画，用于紧急情况下关闭（如进入小界面关闭大界面）
        /// </summary>
        public void DoHideUIImmediately()
        {
            if (isShown)
            {
                isShown = false;
                IsLock = true;
                OnHide();
                gameObject.SetActive(false);
            }
        }

        #endregion

        #region Virtual
        public virtual void InitWindowOnAwake()
        {

        }

        public virtual void ResetUI()
        {

        }
        public virtual void OnShowBeforeAni()
        {

        }

        public virtual void OnShowAfterAni()
        {

        }

        public virtual void OnHide()
        {

        }


        /// <summary>
        /// Reports the window's UIId with null data, and only when DoShowUI stored a callback.
        /// </summary>
        public virtual void DealCallback()
        {
            if (m_Callback != null)
            {
                CallbackData data = new CallbackData();
                data.m_UIId = m_UIId;
                data.m_Data = null;
                m_Callback(data);
            }
        }
        #endregion
        #region Static API

        private static StateMachineBehaviour GetTargetSM(Animator ani, bool isOpen)
        {
            // Returns the first behaviour of the requested kind, open or close, or null when the
            // animator has none.
            StateMachineBehaviour[] behavs = ani.GetBehaviours<StateMachineBehaviour>();
            if (behavs == null || behavs.Length == 0)
            {
                return null;
            }
            for (int i = 0; i < behavs.Length; ++i)
            {
                if (isOpen && behavs[i] as UIOpenStateMachine != null)
                {
                    return behavs[i];
                }
                else if (!isOpen && behavs[i] as UICloseStateMachine != null)
                {
                    return behavs[i];
                }
            }

            return null;
        }
        #endregion
    }
}
