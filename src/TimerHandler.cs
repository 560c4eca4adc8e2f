/*
 * Runs named repeating callbacks from one object that persists across scenes. AddListener stores a
 * Timer in a static map keyed by name, and each Update fires every timer whose interval has passed
 * on the real-time clock, which ignores time scale. RemoveListener drops a timer by name.
 */
using System.Collections.Generic;

public class TimerHandler : SingletonMonoAllScene<TimerHandler>
{
    private static Dictionary<string, Timer> timerMap = new Dictionary<string, Timer>();

    public delegate void ElapsedEventHandler();

    private class Timer
    {
        public object Listener;
        public float LastTime;    //上次时间
        public float Interval; //时间间隔
        public ElapsedEventHandler Callback;
    }

    public void AddListener(object listener, string timerName, float interval, ElapsedEventHandler handler)
    {
        // The same name with the same listener is ignored. The same name with a different listener
        // replaces the earlier timer.
        if (timerMap.ContainsKey(timerName) && timerMap[timerName].Listener == listener)
        {
            CLogger.Log(string.Format("定时器{0}已经存在", timerName));
            return;
        }

        Timer timer = new Timer();
        timer.Listener = listener;
        timer.Interval = interval;
        // The first call comes one interval after registration, not at once.
        timer.LastTime = UnityEngine.Time.realtimeSinceStartup;
        timer.Callback = handler;
        timerMap[timerName] = timer;
    }

    public void RemoveListener(string timerName)
    {
        if (timerMap.ContainsKey(timerName))
        {
            timerMap.Remove(timerName);
        }
    }

    void Update()
    {
        if (timerMap.Count > 0)
        {
            // The loop walks a copy, so a callback may add or remove timers without breaking the
            // enumeration.
            foreach (KeyValuePair<string, Timer> kv in new List<KeyValuePair<string, Timer>>(timerMap))
            {
                if ((UnityEngine.Time.realtimeSinceStartup - kv.Value.LastTime) >= kv.Value.Interval)
                {
                    // LastTime jumps to the current time instead of advancing by Interval, so each
                    // timer fires at most once per frame. For example, an interval of 0.1 during a
                    // 0.25 s frame fires once.
                    kv.Value.LastTime = UnityEngine.Time.realtimeSinceStartup;
                    if (kv.Value.Callback != null)
                    {
                        kv.Value.Callback();
                    }
                }
            }
        }
    }
}
