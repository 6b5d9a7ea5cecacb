/*
 * Runs a two-button confirmation box. Awake wires the button planes and sizes their hit rects, and
 * Start puts the text into the word's TextMesh. Update turns a press and release on the same
 * button into No (button 0) or Yes (button 1). Each choice removes the dialog and, if a target and
 * method name are set, sends that name to the target.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[System.Serializable]
public class Dialog : MonoBehaviour {

	public GameObject scriptWithMethodToInvoke;
	public string methodNo;
	public string methodYes;

	public string text;

	public GameObject word;

	public GameObject[] btn;

	private AnimPlane[]	commands;
	private float	menuScale;
	
	private int lastPressedControl;
    public Dialog() {
		this.lastPressedControl = -1;
	}

	public virtual void Awake()
	{
		this.commands = new AnimPlane[2];
		
		// Hit rects are halved on the 320x480 profile, so Yes's 103x50 becomes 51.5x25.
		this.menuScale = Utils.GetScreenResProfile() != GameConstants.KScreenRes320480 ? 1.0f : 0.5f;
		
		this.commands[0]= btn[0].GetComponent(typeof(AnimPlane)) as AnimPlane;
		this.commands[0].SetId(GameConstants.KMenuShopScrollBarBtn);
		this.commands[0].SetHitRect(Utils.Map3DPlaneTo2D(this.commands[0].gameObject, 88 * this.menuScale, 52 * this.menuScale));

		this.commands[1] = btn[1].GetComponent(typeof(AnimPlane)) as AnimPlane;
		this.commands[1].SetId(GameConstants.KMenuShopScrollBarBtn);
		this.commands[1].SetHitRect(Utils.Map3DPlaneTo2D(this.commands[1].gameObject, 103 * this.menuScale, 50 * this.menuScale));
		
	}

	public virtual void Start(){
		(this.word.GetComponent(typeof(TextMesh)) as TextMesh).text = text;
	}


	public virtual void Update(){
		Vector2 tempLocation	= Input.mousePosition;
		int	i;
		// Mouse y counts from the bottom, so it is flipped before being compared with the hit
		// rects; y 400 on a 480-high screen gives 80.
		tempLocation.y		= Screen.height - tempLocation.y;

		Rect[]	hitRects	= new Rect[this.commands.Length];
		for (i = 0; i < hitRects.Length; i++) {
			hitRects[i]	= this.commands[i].GetHitRect();
		}

		if (Input.GetMouseButtonDown(0)) {
			lastPressedControl	= -1;
			i		= Utils.HitTest(tempLocation, hitRects);

			if (i >= 0) {
				lastPressedControl	= i;
				this.commands[lastPressedControl].Click();
				Utils.PlaySfx("click", 1.0f);
			}
		} else if (Input.GetMouseButtonUp(0)) {
			if (lastPressedControl >= 0) {
				i		= Utils.HitTest(tempLocation, hitRects);

				// A choice fires only if the release lands on the pressed button, so pressing Yes
				// and releasing over No does nothing.
				if (i == lastPressedControl) {
					if (i == 0) {
						this.No();
					} else if (i == 1) {
						this.Yes();
					}
				}
			}
			lastPressedControl	= -1;
		}
	}

	public virtual void Yes(){
		// Unity defers Destroy to the end of the frame, so the message below is still sent.
		Destroy(this.gameObject);
        if (scriptWithMethodToInvoke != null && methodYes != String.Empty) {
            scriptWithMethodToInvoke.SendMessage(methodYes);
		}
	}

	public virtual void No(){
		Destroy(this.gameObject);
        if (scriptWithMethodToInvoke != null && methodNo != String.Empty) {
            scriptWithMethodToInvoke.SendMessage(methodNo);
		}
	}
}
