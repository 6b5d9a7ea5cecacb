/*
 * Draws a full-screen white or black flash whose alpha changes over time, plus an optional centred
 * loading image. Flash stores a three-number timing and the start time. Update turns elapsed time
 * into alpha and drops the flash once it ends, and OnGUI draws what exists.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ScreenEffect : MonoBehaviour
{
	public ScreenEffect()
	{
		// A negative startTime means no flash is running.
		startTime = -1;
	}

	public Texture2D texFlashWhite;

	public Texture2D texFlashBlack;

	public Texture2D texInfoLoading;

	private float scaleFactor = 1f;

	private float startTime;

	/// <summary>
	/// Holds [duration, a, b]. If a and b are both positive: fade in until duration, hold until a,
	/// fade out until b. Otherwise a &lt; b fades in over duration and stays, and a &gt; b fades
	/// out and is removed.
	/// </summary>
	private float[] flashTriParam;

	private TextureLayer flash;

	private TextureLayer info;

	public virtual void Flash(string color, float[] triple)
	{
		if (flash == null)
		{
			flash =  new TextureLayer
			(-1,  new Rect
			(0, 0, Screen.width, Screen.height), texFlashBlack);
		}
		SetFlashColor(color);
		flashTriParam = triple;
		// Starts at alpha 0 when fading in and at 1 when fading out.
		flash.SetAlpha((triple[1] < triple[2]) ? 0 : 1);
		startTime = Time.time;
	}

	public virtual void FlashOn(string color, float duration)
	{
		// Since -1 < 0, the flash fades in and stays fully opaque.
		Flash(color, new[] { duration, -1, 0 });
	}

	public virtual void FlashOff(string color, float duration)
	{
		// Since 0 > -1, the flash fades out and is then removed.
		Flash(color, new[] { duration, 0, -1 });
	}

	public virtual void ShowInfoLoading()
	{
		if (info == null)
		{
			info =  new TextureLayer
			(-1,  new Rect
			(((Screen.width)) * 0.5f - texInfoLoading.width * 0.5f * scaleFactor, ((Screen.height)) * 0.5f - texInfoLoading.height * 0.5f * scaleFactor, (this.texInfoLoading.width) * scaleFactor, (texInfoLoading.height) * scaleFactor), texInfoLoading);
		}
	}

	public virtual void Awake()
	{
		scaleFactor = Utils.GetScreenResProfile();
		if (scaleFactor < GameConstants.KScreenRes640960)
		{
			if (scaleFactor == GameConstants.KScreenRes320480)
			{
				// The loading image is drawn at half size for the KScreenRes320480 profile and at
				// full size otherwise.
				scaleFactor = 0.5f;
			}
			else
			{
				scaleFactor = 1;
			}
		}
		else
		{
			scaleFactor = 1;
		}
	}

	public virtual void Update()
	{
		if (startTime >= 0)
		{
			float time = Time.time;
			if (flashTriParam != null && flash != null)
			{
				float elapsed = time - startTime;
				float rate = 0.0f;
				// Example with [0.2, 0.5, 0.8]: alpha is 0.5 at 0.1 s, 1 at 0.3 s, 0.5 at 0.65 s,
				// and the flash is removed after 0.8 s.
				if (flashTriParam[1] > 0 && flashTriParam[2] > 0)
				{
					if (elapsed <= flashTriParam[0])
					{
						rate = Mathf.InverseLerp(0, flashTriParam[0], elapsed);
						flash.SetAlpha(rate);
					}
					else if (elapsed <= flashTriParam[1])
					{
						rate = 1f;
						flash.SetAlpha(rate);
					}
					else if (elapsed <= flashTriParam[2])
					{
						rate = 1 - Mathf.InverseLerp(flashTriParam[1], flashTriParam[2], elapsed);
						flash.SetAlpha(rate);
					}
					else
					{
						flash = null;
						flashTriParam = null;
						startTime = -1;
					}
				}
				else if (elapsed <= flashTriParam[0])
				{
					if (flashTriParam[1] < flashTriParam[2])
					{
						rate = Mathf.InverseLerp(0, flashTriParam[0], elapsed);
					}
					else
					{
						rate = 1 - Mathf.InverseLerp(0, flashTriParam[0], elapsed);
					}
					flash.SetAlpha(rate);
				}
				else
				{
					// A fade-out drops the layer, while a fade-in leaves it fully opaque.
					if (flashTriParam[1] > flashTriParam[2])
					{
						flash = null;
					}
					else
					{
						flash.SetAlpha(1f);
					}
					flashTriParam = null;
					startTime = -1;
				}
			}
		}
		if (info != null && info.IsVisible() && info.IsAnimating())
		{
			info.Animate();
		}
	}

	public virtual void OnGUI()
	{
		if (flash != null && flash.IsVisible())
		{
			flash.Draw();
		}
		if (this.info != null && info.IsVisible())
		{
			info.Draw();
		}
	}

	private void SetFlashColor(string color)
	{
		// The comparison ignores case; any color other than "white" gives black.
		if (string.Compare(color, "white", true) == 0)
		{
			flash.SetImage(texFlashWhite);
		}
		else
		{
			flash.SetImage(texFlashBlack);
		}
	}

	public virtual void Main()
	{
	}
}
