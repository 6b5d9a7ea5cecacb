/*
 * Plays the attached Animation and shows the "Bg" child with one of three buttons picked by
 * showType; other values only print. SetType never hides anything, so DisableShow hides all four
 * children.
 */
using UnityEngine;

[System.Serializable]
public class SaveMeCtrl : MonoBehaviour {


	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	
	public virtual void SetType (int showType) {
		
		(GetComponent(typeof(Animation)) as Animation).animation.Play();
		
		switch (showType) {
			case 1:
				transform.FindChild("Bg").active =true;
				transform.FindChild("Button1").active =true;
				break;
				
			case 2:
				transform.FindChild("Bg").active =true;
				transform.FindChild("Button2").active =true;
			break;
				
			case 3:
				transform.FindChild("Bg").active =true;
				transform.FindChild("Button3").active =true;
			break;
				
				
			default:
				print("SetType" + showType);
			break;
		}
	}
	
	public virtual void DisableShow () {
		transform.FindChild("Bg").active =false;
		transform.FindChild("Button1").active =false;
		transform.FindChild("Button2").active =false;
		transform.FindChild("Button3").active =false;
	}

}
