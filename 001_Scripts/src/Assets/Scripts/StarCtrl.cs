/*
 * SetStar writes a number into child objects named 1 and 2 by using its decimal digits as indexes
 * into numTexture; Start sets the texture of child 3.
 */
using UnityEngine;

public partial class StarCtrl : MonoBehaviour {
	public Texture[] numTexture;

	// Use this for initialization
	void Start () {
		transform.FindChild("3").renderer.material.mainTexture = numTexture[5];
		transform.FindChild("3").renderer.material.mainTexture = numTexture[4];
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetStar(int num)
	{
		// For 27, child 1 gets numTexture[2] and child 2 gets numTexture[7]; for 5, only child 2
		// is set and child 1 is hidden.
		if(num>9)
		{
			transform.FindChild("1").renderer.material.mainTexture = numTexture[num/10];
			transform.FindChild("2").renderer.material.mainTexture = numTexture[num%10];
			transform.FindChild("1").renderer.enabled = true;
		}else{
			transform.FindChild("2").renderer.material.mainTexture = numTexture[num];
			transform.FindChild("1").renderer.enabled = false;
		}

	}
}
