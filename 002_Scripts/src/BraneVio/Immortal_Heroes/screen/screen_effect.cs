using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ScreenEffect : MonoBehaviour
{
	public ScreenEffect()
	{
		startTime = -1;
	}

	public Texture2D texFlashWhite;

	public Texture2D texFlashBlack;

	public Texture2D texInfoLoading;

	private float @is = 1f;

	private float startTime;

	private float[] flashTriParam;

	private TextureLayer flash;

	private TextureLayer info;

	public virtual void Flash(string color, float[] triple)
	{
		ScreenEffect screenEffect = this;
		if (flash == null)
		{
			flash =  new TextureLayer
			(-1,  new Rect
			(0, 0, Screen.width, Screen.height), texFlashBlack);
		}
		screenEffect.SetFlashColor(color);
		flashTriParam = triple;
		flash.SetAlpha((triple[1] < triple[2]) ? 0 : 1);
		startTime = Time.time;
	}

	public virtual void FlashOn(string color, float duration)
	{
		Flash(color, new[] { duration, -1, 0 });
	}

	public virtual void FlashOff(string color, float duration)
	{
		Flash(color, new[] { duration, 0, -1 });
	}

	public virtual void ShowInfoLoading()
	{
		if (info == null)
		{
			info =  new TextureLayer
			(-1,  new Rect
			(((Screen.width)) * 0.5f - texInfoLoading.width * 0.5f * @is, ((Screen.height)) * 0.5f - texInfoLoading.height * 0.5f * @is, (this.texInfoLoading.width) * @is, (texInfoLoading.height) * @is), texInfoLoading);
		}
	}

	public virtual void Awake()
	{
		@is = Utils.GetScreenResProfile();
		if (@is < GameConstants.KScreenRes640960)
		{
			if (@is == GameConstants.KScreenRes320480)
			{
				@is = 0.5f;
			}
			else
			{
				@is = 1;
			}
		}
		else
		{
			@is = 1;
		}
	}

	public virtual void Update()
	{
		if (startTime >= 0)
		{
			float time = Time.time;
			if (flashTriParam != null && flash != null)
			{
				float num = time - startTime;
				float rate = 0.0f;
				if (flashTriParam[1] > 0 && flashTriParam[2] > 0)
				{
					if (num <= flashTriParam[0])
					{
						rate = Mathf.InverseLerp(0, flashTriParam[0], num);
						flash.SetAlpha(rate);
					}
					else if (num <= flashTriParam[1])
					{
						rate = 1f;
						flash.SetAlpha(rate);
					}
					else if (num <= flashTriParam[2])
					{
						rate = 1 - Mathf.InverseLerp(flashTriParam[1], flashTriParam[2], num);
						flash.SetAlpha(rate);
					}
					else
					{
						flash = null;
						flashTriParam = null;
						startTime = -1;
					}
				}
				else if (num <= flashTriParam[0])
				{
					if (flashTriParam[1] < flashTriParam[2])
					{
						rate = Mathf.InverseLerp(0, flashTriParam[0], num);
					}
					else
					{
						rate = 1 - Mathf.InverseLerp(0, flashTriParam[0], num);
					}
					flash.SetAlpha(rate);
				}
				else
				{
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
