using UnityEngine;

public partial class CharacterEffectCtrl : MonoBehaviour {
	public Texture bubbleTexture;
	// Use this for initialization
	
	void Start () {
		// Only on level 1, both particle children switch to the bubble texture; each child must
		// exist, or FindChild returns null and this throws.
		if (GameConstants.KBigLevel == 1) {
			transform.FindChild("In Air").GetComponent<ParticleRenderer>().material.mainTexture = bubbleTexture;
			transform.FindChild("Platform Dust").GetComponent<ParticleRenderer>().material.mainTexture = bubbleTexture;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
