using UnityEngine;

[System.Serializable]
public class WingCtrl : MonoBehaviour {

	// Use this for initialization
	public virtual void Start () {
		// The wing animation loops for as long as this object lives.
		animation.wrapMode = WrapMode.Loop;
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}

}
