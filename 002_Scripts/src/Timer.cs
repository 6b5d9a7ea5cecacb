/*
 * Runs one-shot countdowns for its GameObject: Update adds each frame's delta to every pending
 * timer, and when one reaches its interval it is marked with elapse -1 and OnTimer is sent with
 * its id to the object's components; LateUpdate then drops marked entries. Awake creates the list,
 * so AddTimer works only after it; Pause disables the component, which stops Update.
 */
using UnityEngine;

[System.Serializable]
public class Timer : MonoBehaviour
{
    private UnityScript.Lang.Array timers;

    public virtual void AddTimer(TimerId id, float interval)
    {
        var info = new TimerInfo();
        info.id = id;
        info.interval = interval;
        info.elapse = 0;
        timers.Add(info);
        return;
    }

    public virtual void RemoveTimer(TimerId id)
    {
        // Removes only the first entry with a matching id.
        for (int i = 0; i < timers.length; i++)
        {
            var info = timers[i] as TimerInfo;
            if (info.id == id)
            {
                timers.RemoveAt(i);
                break;
            }
        }
        return;
    }

    public virtual void Pause()
    {
        enabled = false;
        return;
    }

    public virtual void Resume()
    {
        enabled = true;
        return;
    }

    public virtual void Reset()
    {
        timers.Clear();
        return;
    }

    public virtual void Awake()
    {
        timers = new UnityScript.Lang.Array();
        return;
    }

    public virtual void Update()
    {
        float time = Time.deltaTime;
        for (int i = 0; i < timers.length; i++)
        {
            var info = timers[i] as TimerInfo;
            if (info.elapse >= 0)
            {
                info.elapse = (info.elapse + time);
                if (info.elapse >= info.interval)
                {
                    info.elapse = -1;
                    this.SendMessage("OnTimer", info.id);
                }
            }
        }
        return;
    }

    public virtual void LateUpdate()
    {
        // Walks backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = timers.length - 1; i >= 0; i--)
        {
            var info = timers[i] as TimerInfo;
            if (info.elapse < 0)
            {
                timers.RemoveAt(i);
            }
        }
        return;
    }
}
