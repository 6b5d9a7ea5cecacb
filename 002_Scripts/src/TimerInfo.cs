/*
 * One timer's id, length and elapsed seconds; elapse -1 means inactive.
 */
using System;

[Serializable]
public class TimerInfo
{
    [NonSerialized]
    public TimerId id;

    [NonSerialized]
    public float interval;

    [NonSerialized]
    public float elapse;

    public TimerInfo()
    {
        elapse = -1;
    }
}
