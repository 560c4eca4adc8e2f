/*
 * Fires an Animator trigger after rebinding and reports once when the named state has played
 * through. PlayAnimation stores the target name and callback that OnStateUpdate checks, and
 * OnStateEnter rearms the one-shot flag.
 */
using System;
using UnityEngine;

public class UIOpenStateMachine : StateMachineBehaviour
{
    public void PlayAnimation(Animator ani, string name, Action onComplete = null)
    {
        m_TargetAniName = name;
        m_OnComplete = onComplete;
        // Rebind resets the Animator, so the trigger starts from the default state.
        ani.Rebind();
        ani.SetTrigger(name);
    }

    private bool m_UpdateOnce = false;
    private Action m_OnComplete = null;
    private string m_TargetAniName = "Empty";

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_UpdateOnce = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A normalizedTime above 1 means the state has played past its end once.
        if (stateInfo.IsName(m_TargetAniName) && stateInfo.normalizedTime > 1 && !m_UpdateOnce)
        {
            m_UpdateOnce = true;
            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

}
