/*
 * Lays out a ring of menu items around a center point and turns mouse drags into a rotation angle.
 * A drag changes scrollDegree, and UpdateLayout then recomputes each item's angle and position. In
 * auto-select mode it also picks the item nearest angle 0 and reports through SendMessage
 * (OnLayoutUpdate, OnSelChanged, OnSelClicked). On release, or through SetCurSel,
 * targetScrollDegree is set to an item's resting angle, and Update eases toward it each frame.
 * Init or SetItemCount must run before Update, because both fill the items array.
 */
using System;
using UnityEngine;

[Serializable]
public class CircularMenuLayout : MonoBehaviour
{
	private Rect bound;
	private Vector2 center;
	private float radius;
	private bool autoSelect;

	private CircularMenuLayoutItem[] items;
	private float itemInterval;
	private int curItem;
	private float scrollDegree;
	private float targetScrollDegree;
	private bool autoScroll = false;

	public bool canTouch = true;
	private bool pressed = false;
	private float touchBeginScrollDegree;
	private float touchBeginDegree;
	private bool dragBegin = false;

	private TouchGestureDetector gesture;

	public void Awake()
	{
		// Optional; every gesture call is null-guarded, so without it a flick never steps the
		// selection.
		gesture = (TouchGestureDetector)GetComponent(typeof(TouchGestureDetector));
	}

	public void Init(Rect bound, int count, Vector2 center, float radius, bool autoSelect)
	{
		this.bound = bound;
		this.center = center;
		this.radius = radius;
		this.autoSelect = autoSelect;

		SetItemCount(count);
	}

	public void SetItemCount(int count)
	{
		// The same count keeps the current items, selection and angle; any other count rebuilds
		// them and resets the selection to -1.
		if ((items != null) && (count == items.Length)) return;

		items = new CircularMenuLayoutItem[count];
		for (int i = 0; i < count; i++) items[i] = new CircularMenuLayoutItem();

		curItem = -1;
		pressed = false;

		// Items are spread evenly: with 6 items the interval is 60, so item i sits at scrollDegree
		// + 60 * i.
		itemInterval = 360f / count;
		scrollDegree = 0;
		targetScrollDegree = scrollDegree;
		autoScroll = false;
		UpdateLayout();
	}

	public int GetCurSel()
	{
		return curItem;
	}

	public void SetCurSelOnly(int cur)
	{
		curItem = cur;
	}

	public void SetCurSel(int cur)
	{
		if(curItem!=cur) {
			curItem = cur;
			// Negative so item cur lands on angle 0: with 60-degree spacing, cur 2 gives -120, and
			// -120 + 2 * 60 = 0, the angle FindCurSel picks.
			targetScrollDegree = -curItem * itemInterval;
			autoScroll = true;
		}
	}

	public bool HasDragBegin()
	{
		return dragBegin;
	}

	public void Update()
	{
		if (!canTouch) return;

		Vector2 pt = Input.mousePosition;
		// Input.mousePosition counts y from the bottom; flipping it gives GUI coordinates to test
		// against bound and to feed the gesture detector.
		Vector2 guiPoint = new Vector2(pt.x, Screen.height - pt.y);
		if (Input.GetMouseButtonDown(0))
		{
			if (bound.Contains(guiPoint))
			{
				pressed = true;

				// Keeps the angle within one turn so repeated drags don't grow it without limit.
				scrollDegree = scrollDegree % 360;
				touchBeginScrollDegree = scrollDegree;
				touchBeginDegree = Point2Degree(pt);
				targetScrollDegree = scrollDegree;
				dragBegin = false;
				autoScroll = false;

				if (gesture != null) gesture.ResetGesture(guiPoint);
			}
		}
		else if (Input.GetMouseButton(0))
		{
			if (pressed)
			{
				float newScrollDegree = (touchBeginScrollDegree + Point2Degree(pt) - touchBeginDegree) % 360;
				if (!dragBegin)
				{
					// Moves under 2 degrees are ignored, so a plain tap still counts as a click on
					// release.
					if (Mathf.Abs(newScrollDegree - scrollDegree) >= 2)
					{
						dragBegin = true;
						scrollDegree = newScrollDegree;
						UpdateLayout();
					}
				} 
				else if (newScrollDegree != scrollDegree)
				{
					scrollDegree = newScrollDegree;
					UpdateLayout();
				}

				if (gesture != null) gesture.RecordTouchPath(guiPoint);
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (pressed)
			{
				// The target was set equal to scrollDegree on press, so a difference here, or
				// dragBegin, means the press became a drag rather than a click.
				if (dragBegin || (targetScrollDegree != scrollDegree))
				{
					if (autoSelect)
					{
						Vector2 intense = new Vector2();
						if (gesture != null) intense = gesture.GetFlyGestureIntense();
						// A fast horizontal flick of 4000 or more steps one extra item, with
						// wrap-around. Non-positive x adds 1 and positive x subtracts 1, so with 6
						// items curItem 5 becomes 0.
						if (Math.Abs(intense.x) >= 4000f)
						{
							curItem += (intense.x <= 0) ? 1 : -1;
							if (curItem >= items.Length) curItem -= items.Length;
							else if (curItem < 0) curItem = items.Length + curItem;
			
							SendMessage("CircularMenuLayout_OnSelChanged", null, SendMessageOptions.DontRequireReceiver);
						}

						targetScrollDegree = -curItem * itemInterval;
						autoScroll = true;
					}
				}
				else
				{
					SendMessage("CircularMenuLayout_OnSelClicked", null, SendMessageOptions.DontRequireReceiver);
				}
				pressed = false;
			}
		}

		if (autoScroll && (targetScrollDegree != scrollDegree))
		{
			// Within 0.15 degrees the ease stops and snaps exactly, since the Lerp alone only
			// approaches the target.
			if (Mathf.Abs(targetScrollDegree - scrollDegree) <= 0.15f)
			{
				scrollDegree = targetScrollDegree;
				autoScroll = false;
			}
			else
			{
				// Covers a deltaTime * 8 fraction of the remaining gap each frame, so the motion
				// slows near the target.
				scrollDegree = Mathf.Lerp(scrollDegree, targetScrollDegree, Time.deltaTime * 8);
			}

			UpdateLayout();
		}
	}

	private void UpdateLayout()
	{
		if (items.Length == 0) return;

		for (int i = 0; i < items.Length; i++)
		{
			float deg = scrollDegree + i * itemInterval;
			float rad = deg * Mathf.Deg2Rad;
			Vector2 pos = center + new Vector2(radius * Mathf.Cos(rad), radius * Mathf.Sin(rad));

			CircularMenuLayoutItem item = items[i];
			item.SetDegree(deg);
			item.SetPos(pos);
		}

		if (autoSelect)
		{
			int oldItem = curItem;
			curItem = FindCurSel();
			// Only a change of the nearest item raises OnSelChanged, not every frame of a drag.
			if (oldItem != curItem) SendMessage("CircularMenuLayout_OnSelChanged", null, SendMessageOptions.DontRequireReceiver);
		}

		SendMessage("CircularMenuLayout_OnLayoutUpdate", items, SendMessageOptions.DontRequireReceiver);
	}

	private int FindCurSel()
	{
		int newItem = -1;

		float minDegree = 0;
		float deg;
		float minDist = float.PositiveInfinity;
		for (int i = 0; i < items.Length; i++)
		{
			CircularMenuLayoutItem item = items[i];
			// Folds each angle into -180..180 so the distance to 0 is measured the short way
			// round; for example, 350 becomes -10, a distance of 10.
			deg = item.GetDegree() % 360;
			if (deg > 180) deg -= 360;
			else if (deg < -180) deg = 360 + deg;
			deg = Mathf.Abs(deg - minDegree);
			if (deg < minDist)
			{
				minDist = deg;
				newItem = i;
			}
		}

		return newItem;
	}

	private float Point2Degree(Vector2 pos)
	{
		// Vector2.Angle is unsigned (0..180 from straight up); negating it left of center gives a
		// signed angle.
		float deg = Mathf.Abs(Vector2.Angle(pos - center, Vector2.up));
		if (pos.x < center.x) deg = -deg;

		return deg;
	}
}
