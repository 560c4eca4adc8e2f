// Stand-in for the iTween tweening plug-in: ScaleTo and MoveTo animate the object and send oncomplete.
using UnityEngine;
using System.Collections;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInOutExpo,
        linear
    }

    private enum TweenKind
    {
        Scale,
        Move
    }

    private TweenKind m_Kind;
    private Vector3 m_From;
    private Vector3 m_To;
    private float m_Time;
    private float m_Elapsed;
    private EaseType m_EaseType;
    private string m_OnComplete;
    private GameObject m_OnCompleteTarget;

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, TweenKind.Scale, target.transform.localScale, (Vector3)args["scale"]);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        object position = args["position"];
        Vector3 to = position is Transform ? ((Transform)position).position : (Vector3)position;
        Launch(target, args, TweenKind.Move, target.transform.position, to);
    }

    private static void Launch(GameObject target, Hashtable args, TweenKind kind, Vector3 from, Vector3 to)
    {
        // Keys other than scale, position, time, easetype, oncomplete and oncompletetarget, such
        // as delay, speed or looptype, are ignored here, though iTween honours them.
        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_From = from;
        tween.m_To = to;
        tween.m_Time = args.ContainsKey("time") ? (float)args["time"] : 1.0f;
        // Without an easetype this stub eases in and out, while iTween's own default is
        // easeOutExpo.
        tween.m_EaseType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeInOutExpo;
        tween.m_OnComplete = (string)args["oncomplete"];
        tween.m_OnCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
    }

    void Update()
    {
        m_Elapsed += Time.deltaTime;
        float percent = m_Time > 0 ? Mathf.Clamp01(m_Elapsed / m_Time) : 1.0f;
        Apply(Vector3.Lerp(m_From, m_To, Ease(percent)));
        if (percent >= 1.0f)
        {
            Apply(m_To);
            if (!string.IsNullOrEmpty(m_OnComplete) && m_OnCompleteTarget != null)
            {
                m_OnCompleteTarget.SendMessage(m_OnComplete, SendMessageOptions.DontRequireReceiver);
            }
            Destroy(this);
        }
    }

    private void Apply(Vector3 value)
    {
        if (m_Kind == TweenKind.Scale)
        {
            transform.localScale = value;
        }
        else
        {
            transform.position = value;
        }
    }

    private float Ease(float t)
    {
        if (m_EaseType == EaseType.linear)
        {
            return t;
        }
        t *= 2.0f;
        if (t < 1.0f)
        {
            return 0.5f * Mathf.Pow(2.0f, 10.0f * (t - 1.0f));
        }
        return 0.5f * (2.0f - Mathf.Pow(2.0f, -10.0f * (t - 1.0f)));
    }
}
