/*
 * Plays the attached audio source at start if sound effects are enabled; KillMe destroys the whole
 * game object.
 */
using UnityEngine;

/// <summary>
/// 控制星星特效
/// </summary>
public class CoinPSCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (Utils.isSfxEnabled)
        {
            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
        }
	}

    void KillMe()
    {
        Destroy(this.gameObject);
    }
}
