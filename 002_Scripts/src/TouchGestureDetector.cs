/*
 * Measures a touch flick: ResetGesture is called at touch start, RecordTouchPath on each move, and
 * GetFlyGestureIntense turns the recent moves into a velocity along the first move's dominant
 * axis.
 */
using UnityEngine;

[System.Serializable]
public class TouchGestureDetector : MonoBehaviour
{
    private UnityScript.Lang.Array touchGesturePath;
    private Vector2 touchBeginPos;
    private Vector2 touchMoveBeginDir;
    private Vector2 touchMoveCurPos;

    public virtual void Awake()
    {
        touchGesturePath = new UnityScript.Lang.Array();
        return;
    }

    public virtual void ResetGesture(Vector2 touchBeginPos)
    {
        touchGesturePath.Clear();
        this.touchMoveBeginDir = default(Vector2);
        this.touchBeginPos = touchBeginPos;
        this.touchMoveCurPos = touchBeginPos;
        return;
    }

    public virtual void RecordTouchPath(Vector2 curPos)
    {
        if (touchGesturePath.length == 0)
        {
            Vector2 deltaPosition = (curPos - touchBeginPos);
            // The larger component sets the axis, ties going to x; e.g. a first delta of (3, -8)
            // gives (0, -1), and (0, 0) gives (-1, 0).
            this.touchMoveBeginDir = ((Mathf.Abs(deltaPosition.x) < Mathf.Abs(deltaPosition.y)) ? new Vector2(0, ((deltaPosition.y <= 0) ? -1 : 1)) : new Vector2(((deltaPosition.x <= 0) ? -1 : 1), 0));
            touchGesturePath.Add(deltaPosition);
            this.touchMoveCurPos = curPos;
        }
        else
        {
            touchGesturePath.Add((curPos - touchMoveCurPos));
            // Only the latest two per-move deltas are kept.
            if (touchGesturePath.length > 2)
            {
                touchGesturePath.RemoveAt(0);
            }
            this.touchMoveCurPos = curPos;
        }
        return;
    }

    public virtual Vector2 GetFlyGestureIntense()
    {
        // Zero before any move is recorded, so no velocity is produced.
        if (touchMoveBeginDir.magnitude == 0)
        {
            return default(Vector2);
        }
        float avg = 0;
        var general = true;
        int count = touchGesturePath.length;
        if (count > 0)
        {
            float offTotal = 0;
            for (int i = 0; i < count; i++)
            {
                Vector2 tempV = (Vector2)touchGesturePath[i];
                offTotal += ((touchMoveBeginDir.x == 0) ? Mathf.Abs(tempV.y) : Mathf.Abs(tempV.x));
            }
            avg = (offTotal / count);
        }
        // Average absolute per-record movement along the axis divided by this frame's deltaTime;
        // e.g. deltas of 10 and 14 on x with direction (1, 0) and deltaTime 0.02 give (600, 0).
        return (general) ? ((touchMoveBeginDir * avg) / Time.deltaTime) : default(Vector2);
    }
}
