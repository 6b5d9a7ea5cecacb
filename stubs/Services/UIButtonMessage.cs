// Stand-in for a UI library's tap-to-message button: on OnMouseUpAsButton (sent by the engine to
// a tapped collider) it sends functionName to target (itself when none).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnMouseUpAsButton()
	{
		(target != null ? target : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}
