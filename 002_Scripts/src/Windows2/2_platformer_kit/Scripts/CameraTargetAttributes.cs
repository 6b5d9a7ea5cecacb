/*
 * Holds two Inspector-set values, heightOffset and distanceModifier, with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class CameraTargetAttributes : MonoBehaviour
{
	public float heightOffset = 0.0f;
	public float distanceModifier = 1.0f;
}
