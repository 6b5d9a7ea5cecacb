/*
 * Lays out a row or column of items along one axis inside a screen rectangle, lets a mouse or
 * touch drag scroll it, and eases it onto one item after release. Init or SetItemCount builds the
 * items and resets the scroll. Update turns input into a scroll position, resists dragging past
 * either end, and animates toward a target position while autoScroll is set. Each change ends in
 * UpdateLayout, which places and scales the items, picks the item nearest the centre when
 * autoSelect is on, and reports to sibling components through SendMessage. An optional
 * TouchGestureDetector on the same GameObject supplies fling strength.
 */
using UnityEngine;

[System.Serializable]
public class ScrollMenuLayout : MonoBehaviour{
	/// <summary>
	/// Screen rectangle with y growing downward, because Update flips the mouse y before testing
	/// it.
	/// </summary>
	private Rect bound;
	
	private bool horizontal;
	private float itemInterval;
	/// <summary>
	/// Scale an item gets at one itemInterval or more from the centre; Mathf.Lerp clamps its t, so
	/// farther items keep this value.
	/// </summary>
	private float unHighlightZoomFactor;
	
	private bool autoSelect;
	private bool autoScroll;
	
	private ScrollMenuLayoutItem[] items;
	private int curItem;
	/// <summary>
	/// Offset of item 0 from the centre line, so item i sits centred at -i*itemInterval; in-range
	/// values run from 0 down to -itemInterval*(count-1).
	/// </summary>
	private float scrollPos;
	private float targetScrollPos;
	
	
	private bool pressed;
	private float touchBeginScrollPos;
	private Vector2 touchBeginPos;
	private bool dragBegin;
	private TouchGestureDetector gesture;
	

	
	public void Awake() {
		gesture = (this.GetComponent(typeof(TouchGestureDetector))) as TouchGestureDetector;
	}
	
	
	public void Init(Rect bound, bool horizontal, int count, float itemInterval, float unHighlightZoomFactor, bool autoSelect) {
		this.bound = bound;
		this.horizontal = horizontal;
		this.itemInterval = itemInterval;
		this.unHighlightZoomFactor = unHighlightZoomFactor;
		this.autoSelect = autoSelect;
		SetItemCount(count);
	}
	
	public void SetItemCount(int count) {
		// Same count keeps the existing items, selection and scroll untouched.
		if (items != null && count == items.Length) {
			return;
		}
		
		items = new ScrollMenuLayoutItem[count];
		for (int i=0; i<count; i++)
			items[i] = new ScrollMenuLayoutItem();
		
		// -1 means no selection; with autoSelect on, the UpdateLayout below at once picks item 0
		// (scroll 0) and raises OnSelChanged.
		curItem = -1;
		pressed = false;
		scrollPos = 0;
		targetScrollPos = scrollPos;
		autoScroll = false;
		
		UpdateLayout();
	}
	
	public int GetCurSel() {return curItem;}
	
	/// <summary>
	/// Example: cur 3 with itemInterval 100 aims at -300; animated calls leave the layout refresh
	/// to Update's auto-scroll step.
	/// </summary>
	public void SetCurSel(int cur, bool anim) {
		if (curItem != cur) {
			curItem = cur;
			if (anim) {
				targetScrollPos = -curItem * itemInterval;
				autoScroll = true;
			}
			else {
				scrollPos = -curItem * itemInterval;
				targetScrollPos = scrollPos;
				autoScroll = false;
				UpdateLayout();
			}
		}
	}
	
	
	public void Update() {
		Vector2 pos = Input.mousePosition;
		pos.y = Screen.height - pos.y;
		
		
		// start of touch down: check if the touch is inside the menu and then record the initial data for menu scroll  
		if (Input.GetMouseButtonDown(0)) {
			if (bound.Contains(pos)) {
				pressed = true;
				touchBeginScrollPos = scrollPos;
				touchBeginPos = pos;
				// Target is reset to the current selection so the release handler can tell whether
				// the list moved away from it.
				targetScrollPos = -curItem * itemInterval;
				dragBegin = false;
				autoScroll = false;
				if (gesture != null)
					gesture.ResetGesture(touchBeginPos);
			}
		}
		// touch down exists
		else if (Input.GetMouseButton(0)) {
			// make sure touch is really pressed at the beginning
			if (pressed) {
				// scroll position following the touch movement
				float touchScrollPos = touchBeginScrollPos + (horizontal ? (pos.x-touchBeginPos.x) : (pos.y-touchBeginPos.y));
				// drag begin if there is any movement on the touch.
				if (!dragBegin) {
					// A move under 2.53 pixels still counts as a tap, so a slightly shaky click is
					// not treated as a drag.
					if (Mathf.Abs(touchScrollPos - scrollPos) >= 2.53f) {
						// Past either end only half the overshoot is shown: with interval 100 and
						// 5 items the end is -400, and a drag to -460 gives -200-230 = -430, i.e.
						// 60 over shows as 30.
						dragBegin = true;
						// upper boundary
						if (touchScrollPos > 0)
							scrollPos = touchScrollPos*0.5f;
						// lower boundary
						else if (touchScrollPos < -itemInterval*(items.Length-1))
							scrollPos = -itemInterval*(items.Length-1)*0.5f + touchScrollPos*0.5f;
						else
							scrollPos = touchScrollPos;
						UpdateLayout();
					}
				}else {
					if (touchScrollPos != scrollPos) {
						// upper boundary
						if (touchScrollPos > 0)
							scrollPos = touchScrollPos*0.5f;
						// lower boundary
						else if (touchScrollPos < -itemInterval*(items.Length-1))
							scrollPos = -itemInterval*(items.Length-1)*0.5f + touchScrollPos*0.5f;
						else
							scrollPos = touchScrollPos;
						UpdateLayout();
					}
				}
				
				if (gesture != null)
					gesture.RecordTouchPath(pos);
			}
		}
		// end of touch down
		else if (Input.GetMouseButtonUp(0)) {
			if (pressed) {
				// During a drag with autoSelect, UpdateLayout has already moved curItem to the
				// nearest item, so the snap below goes there.
				if (dragBegin || targetScrollPos != scrollPos) {
					if (autoSelect) {
						Vector2 intense = new Vector2();
						if (gesture != null)
							intense = gesture.GetFlyGestureIntense();
						// a strong enough fly gesture moves the selection to the neighbouring item
						float fly = horizontal ? intense.x : intense.y;
						// A fling of 4000 or more moves one more item: a negative value (content
						// pushed toward lower coordinates) goes to the next index, clamped to the
						// list, e.g. item 2 with fling -5000 becomes 3.
						if (Mathf.Abs(fly) >= 4000)
							curItem = Mathf.Clamp(curItem+(fly <= 0 ? 1 : -1), 0, items.Length-1);
						
						targetScrollPos = -curItem * itemInterval;
						autoScroll = true;
					}
				}
				else {
					// A tap without dragging forwards the screen position (y down) to any
					// OnSelClicked receiver.
					SendMessage("ScrollMenuLayout_OnSelClicked", pos, SendMessageOptions.DontRequireReceiver);
				}					
			}
			// Cleared on every release, including presses that began outside the bound.
			pressed = false; 
		}
		
		// perform auto scroll if necessary
		if (autoScroll && targetScrollPos != scrollPos) {
			// Each frame covers deltaTime*25 of the remaining gap (about 0.42 at 60 fps); within
			// one pixel it snaps exactly and stops.
			if (Mathf.Abs(targetScrollPos - scrollPos) > 1)
				scrollPos = Mathf.Lerp(scrollPos, targetScrollPos, Time.deltaTime*25);
			else {
				scrollPos = targetScrollPos;
				autoScroll =false;
			}
			UpdateLayout();
		}
	}

	
	public void UpdateLayout() {
		if (items.Length == 0)
			return;
		
		// Position of item 0: the bound's centre shifted along the scroll axis by scrollPos; item
		// i follows at i*itemInterval further on.
		Vector2 center
			= horizontal ? new Vector2(bound.x+bound.width*0.5f+scrollPos,
					bound.y+bound.height*0.5f) 
				: new Vector2(bound.x+bound.width*0.5f,
					bound.y+bound.height*0.5f + scrollPos);
		float borderPos = horizontal ? (bound.x+bound.width*0.5f)
				: (bound.y+bound.height*0.5f);
		
		float dist = 0;
		ScrollMenuLayoutItem item = null; 
		if (horizontal) {
			for (int i=0; i<items.Length; i++) {
				item = items[i];
				item.SetPos(center + new Vector2(itemInterval*i, (0)));
				dist = Mathf.Abs(item.GetPos().x - borderPos);
				// Example: 50 pixels off centre with interval 100 gives t 0.5, a scale midway
				// between 1 and unHighlightZoomFactor.
				item.SetScale(Mathf.Lerp(1, unHighlightZoomFactor, dist/itemInterval));
			}
		}
		else {
			for (int i=0; i<items.Length; i++) {
				item = items[i];
				item.SetPos(center + new Vector2((0), itemInterval*i));
				dist = Mathf.Abs(item.GetPos().y - borderPos);
				item.SetScale(Mathf.Lerp(1, unHighlightZoomFactor, dist/itemInterval));
			}
		}
		
		if (autoSelect) {
			int last = curItem;
			// Compared with the previous value so OnSelChanged fires only when the nearest item
			// really changes.
			curItem = this.FindCurSel();
			if (last != curItem)
				SendMessage("ScrollMenuLayout_OnSelChanged", null, SendMessageOptions.DontRequireReceiver);
		}
		// Receivers get the live items array with fresh positions and scales.
		SendMessage("ScrollMenuLayout_OnLayoutUpdate", items, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Index of the item whose position is closest to the centre line; on ties the lower index wins
	/// because of the strict compare, and -1 comes back only for an empty list.
	/// </summary>
	private int FindCurSel() {
		int min_i = -1;
		float borderPos = horizontal ? (bound.x+bound.width*0.5f) : (bound.y+bound.height*0.5f);
		float dist = 0;
		float min_dist = Mathf.Infinity;
		
		for (int i=0; i<items.Length; i++) {
			ScrollMenuLayoutItem item = items[i];
			dist = horizontal ? Mathf.Abs(item.GetPos().x - borderPos) : Mathf.Abs(item.GetPos().y - borderPos);
			if (dist < min_dist) {
				min_dist = dist;
				min_i = i;
			}
		}
		return min_i;
	}
	
}
