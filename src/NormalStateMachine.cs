/*
 * Fires a callback once when a named animator state finishes its first full play. PlayAnimation
 * sets a trigger and records the state name and the callback, and OnStateUpdate calls the callback
 * once that state's normalized time passes 1; the trigger and the state must share the same name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NormalStateMachine : StateMachineBehaviour
{
    private string m_TargetAniName = "Empty";
    private System.Action m_OnComplete;
    private bool m_UpdateOnce;

    public void PlayAnimation(Animator ani, string name, System.Action onComplete = null)
    {
        m_TargetAniName = name;
        m_OnComplete = onComplete;
        ani.SetTrigger(name);
        Debug.Log("PlayAni " + name);
    }

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cleared on every state entry so the callback can fire again the next time the target
        // state plays.
        m_UpdateOnce = false;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //最开始的状态为DEFAULT 每次都需要判断ANI状态是否为TargetAni
        if (stateInfo.IsName(m_TargetAniName) && stateInfo.normalizedTime > 1f && m_UpdateOnce == false)
        {
            // Set before the call so that later frames of the same state, with normalizedTime
            // still above 1, do not fire the callback again.
            m_UpdateOnce = true;
            if (m_OnComplete != null)
                m_OnComplete();
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}
