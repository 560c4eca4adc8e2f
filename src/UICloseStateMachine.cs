using System;
using UnityEngine;

public class UICloseStateMachine : StateMachineBehaviour
{
    public void PlayAnimation(Animator ani, string name, Action onComplete = null)
    {
        m_TargetAniName = name;
        m_OnComplete = onComplete;

        ani.SetTrigger(name);

        UnityEngine.Debug.Log("PlayAni " + name);
    }

    private bool m_UpdateOnce = false;
    private Action m_OnComplete = null;
    private string m_TargetAniName = "Empty";

    //当进入状态机后，更新前
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_UpdateOnce = false;
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName(m_TargetAniName) && stateInfo.normalizedTime > 1 && !m_UpdateOnce)
        {
            m_UpdateOnce = true;

            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
        }
    }

    //当离开状态机后，更新时
    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

}
