using UnityEngine;

/// <summary>
/// Holds Inspector values only; Start and Update do nothing.
/// </summary>
public class UpGlide : MonoBehaviour {

	public Vector3 StartPosition = Vector3.zero;
	public float scaleX = 0.0875f;
	public float scaleY = 0.492f;
	
	// Use this for initialization
	void Start () {
		
	}


	// Update is called once per frame
	void Update () {

	}



}
