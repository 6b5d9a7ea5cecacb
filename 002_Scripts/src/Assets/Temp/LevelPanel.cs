/*
 * Draws one level card on the level-select screen: a background, a lock, survival or level
 * thumbnail, the level label and number, up to three stars and a five-digit score. The card owns
 * thirteen texture layers, kept in one array that sets the draw order. Changes in position, scale
 * or level info only set a dirty flag; Animate or Draw lays the card out again before use. While
 * the background plays a click or shake animation, every other layer is placed from the
 * background's animated rectangle, so the whole card moves with it. Textures are shared through
 * the LevelSelector container, and level thumbnails are loaded on first draw and cached there.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelPanel
{
	private int levelIdx;

	private Vector2 center;

	private float scale;

	private TextureLayer bg;

	private TextureLayer thumb;

	private TextureLayer label;

	private TextureLayer[] number;

	private TextureLayer[] star;

	private TextureLayer[] score;

	private LevelSelector container;

	private float scaleFactor;

	private TextureLayer[] layers;

	private bool layoutUpdated;

	private bool visible;

	private Texture2D[] texThumb;

	public LevelPanel(LevelSelector container, float scaleFactor)
	{
		this.container = container;
		this.scaleFactor = scaleFactor;
		int i = 0;
		// Layer slots: 0 background, 1 thumbnail, 2 label, 3-4 level number digits, 5-7 stars,
		// 8-12 score digits. Relayout and SetVisible rely on these indices.
		layers = new TextureLayer[13];
		bg = new TextureLayer(-1, new Rect(0f, 0f, container.texLevelBg.width * scaleFactor, container.texLevelBg.height * scaleFactor), container.texLevelBg);
		layers[0] = bg;
		thumb = new TextureLayer(-1, new Rect(0f, 0f, container.texLevelLock.width * scaleFactor, container.texLevelLock.height * scaleFactor), container.texLevelLock);
		layers[1] = thumb;
		label = new TextureLayer(-1, new Rect(0f, 0f, container.texLevelLabel.width * scaleFactor, container.texLevelLabel.height * scaleFactor), container.texLevelLabel);
		layers[2] = label;
		number = new TextureLayer[2];
		number[0] = new TextureLayer(-1, new Rect(0f, 0f, container.texDigit[0].width * scaleFactor, container.texDigit[0].height * scaleFactor), container.texDigit[0]);
		number[1] = new TextureLayer(-1, new Rect(0f, 0f, container.texDigit[0].width * scaleFactor, container.texDigit[0].height * scaleFactor), container.texDigit[0]);
		layers[3] = number[0];
		layers[4] = number[1];
		star = new TextureLayer[3];
		for (i = 0; i < star.Length; i++)
		{
			star[i] = new TextureLayer(-1, new Rect(0f, 0f, container.texStar[0].width * scaleFactor, container.texStar[0].height * scaleFactor), container.texStar[0]);
			layers[5 + i] = star[i];
		}
		score = new TextureLayer[5];
		for (i = 0; i < score.Length; i++)
		{
			score[i] = new TextureLayer(-1, new Rect(0f, 0f, container.texDigit[0].width * scaleFactor, container.texDigit[0].height * scaleFactor), container.texDigit[0]);
			layers[8 + i] = score[i];
		}
		layoutUpdated = true;
		visible = true;
	}

	public virtual void SetLevelInfo(int levelIdx, GameLevelStatus status, int achieve, int score)
	{
		this.levelIdx = levelIdx;
		int i = 0;
		// A locked level shows the lock texture and an unlocked negative index (survival) shows
		// the survival image. An unlocked numbered level gets null here, which makes Draw load its
		// thumbnail.
		thumb.SetImage((status != GameLevelStatus.Locked) ? ((levelIdx >= 0) ? null : container.texLevelSurvival) : container.texLevelLock);
		if (levelIdx >= 0)
		{
			label.SetVisible(true);
			// The shown number is levelIdx + 1. Index 4 shows a single "5", while index 11 shows
			// "1" then "2" from the tens and ones digits.
			if (levelIdx < 9)
			{
				number[0].SetVisible(true);
				number[1].SetVisible(false);
				number[0].SetImage(container.texDigit[levelIdx + 1]);
			}
			else
			{
				number[0].SetVisible(true);
				number[1].SetVisible(true);
				number[0].SetImage(container.texDigit[(levelIdx + 1) / 10 % 10]);
				number[1].SetImage(container.texDigit[(levelIdx + 1) % 10]);
			}
			for (i = 0; i < star.Length; i++)
			{
				star[i].SetVisible(true);
				// Stars below the achievement count are filled: achieve 2 gives stars 0 and 1
				// filled and star 2 empty.
				star[i].SetImage((achieve <= i) ? container.texStar[0] : container.texStar[1]);
			}
		}
		else
		{
			number[0].SetVisible(false);
			number[1].SetVisible(false);
			label.SetVisible(false);
			for (i = 0; i < star.Length; i++)
			{
				star[i].SetVisible(false);
			}
		}
		SetScore(score);
		layoutUpdated = true;
	}

	public virtual void SetPos(Vector2 center)
	{
		// The dirty flag is set only on a real change, so calling this every frame with the same
		// value does not force a relayout.
		if (this.center != center)
		{
			this.center = center;
			layoutUpdated = true;
		}
	}

	public virtual void SetScale(float scale)
	{
		if (this.scale != scale)
		{
			this.scale = scale;
			layoutUpdated = true;
		}
	}

	public virtual Rect GetHitRect()
	{
		return bg.GetHitRect();
	}

	public virtual void SetVisible(bool visible)
	{
		if (this.visible != visible)
		{
			this.visible = visible;
			// as SetLevelInfo: label, number and stars (2-7) only for a numbered level, the second digit (4) from level 10
			for (int i = 0; i < layers.Length; i++)
			{
				layers[i].SetVisible(visible && (levelIdx >= 0 || i < 2 || i >= 8) && (i != 4 || levelIdx >= 9));
			}
		}
	}

	public virtual void Click()
	{
		bg.Click(1.08f);
	}

	public virtual void Shake()
	{
		bg.Shake(true, 40 * scaleFactor);
	}

	public virtual void Animate()
	{
		if (layoutUpdated)
		{
			Relayout();
			layoutUpdated = false;
		}
		foreach (TextureLayer textureLayer in layers)
		{
			if (textureLayer.IsAnimating())
			{
				textureLayer.Animate();
				// Relayout reads the background's animated rectangle, so the rest of the card is
				// moved again on each frame of its animation.
				if (object.Equals(textureLayer, bg))
				{
					Relayout();
				}
			}
		}
	}

	public virtual void Draw()
	{
		if (layoutUpdated)
		{
			Relayout();
			layoutUpdated = false;
		}
		// A screen-sized rectangle centred on the card must overlap the screen, so cards with a
		// centre more than a screen width or height outside it are skipped.
		Rect rect = new Rect(center.x - Screen.width * 0.5f, center.y - Screen.height * 0.5f, Screen.width, Screen.height);
		if (!Utils.IsRectIntersect(rect, new Rect(0f, 0f, Screen.width, Screen.height)))
		{
			return;
		}
		string thumbPath = default(string);
		foreach (TextureLayer textureLayer in layers)
		{
			if (textureLayer.IsVisible())
			{
				if (object.Equals(textureLayer, thumb) && thumb.GetImage() == null && levelIdx >= 0)
				{
					// Thumbnails load on first draw from the Resources folder of the current big
					// level, with a file name ending in levelIdx + 1. The loaded texture is cached
					// in the container so each level loads only once.
					if (container.texLevelThumb[levelIdx] == null)
					{
						thumbPath = "Background/Level1/Level Menu/thumb";
						if (GameConstants.KBigLevel == 1)
						{
							thumbPath = "Background/Level2/Level Menu/thumb";
						}
						else if (GameConstants.KBigLevel == 2)
						{
							thumbPath = "Background/Level3/Level Menu/thumb";
						}
						container.texLevelThumb[levelIdx] = Resources.Load(thumbPath + (levelIdx + 1)) as Texture2D;
					}
					thumb.SetImage(container.texLevelThumb[levelIdx]);
				}
				textureLayer.Draw();
			}
		}
	}

	private void Relayout()
	{
		int i = 0;
		Vector2 drawCenter = default(Vector2);
		float drawScale = default(float);
		if (bg.IsAnimating())
		{
			Rect animRect = bg.GetAnimRect();
			drawCenter = new Vector2(animRect.x + animRect.width * 0.5f, animRect.y + animRect.height * 0.5f);
			// The animated width over the resting width gives the effective scale: a click growing
			// the background to 1.08 times its width scales all parts by 1.08.
			drawScale = animRect.width / bg.GetHitRect().width;
		}
		else
		{
			drawCenter = center;
			drawScale = scale;
			bg.SetPos(center);
			bg.SetScale(scale);
		}
		thumb.SetPos(drawCenter + new Vector2(0f, -4f) * scaleFactor * drawScale);
		thumb.SetScale(drawScale);
		// From level index 9, where two digits show, the label and digits shift 23 units left to
		// keep the group centred.
		label.SetPos(drawCenter + new Vector2(-38 + ((levelIdx >= 9) ? (-23) : 0), -130f) * scaleFactor * drawScale);
		label.SetScale(drawScale);
		for (i = 0; i < number.Length; i++)
		{
			number[i].SetPos(drawCenter + new Vector2(81 + ((levelIdx >= 9) ? (-23) : 0) + i * 56, -134f) * scaleFactor * drawScale);
			number[i].SetScale(drawScale);
		}
		for (i = 0; i < star.Length; i++)
		{
			star[i].SetPos(drawCenter + new Vector2((i - 1) * 60 - 90, 113f) * scaleFactor * drawScale);
			star[i].SetScale(drawScale);
		}
		for (i = 0; i < score.Length; i++)
		{
			// Hidden stars mean a survival card, so the score is centred at 0.72 scale with
			// 48-unit spacing. Otherwise it sits to the right of the stars at half scale with
			// 32-unit spacing.
			if (!star[0].IsVisible())
			{
				score[i].SetPos(drawCenter + new Vector2((i - 2) * 48, 113f) * scaleFactor * drawScale);
				score[i].SetScale(drawScale * 0.72f);
			}
			else
			{
				score[i].SetPos(drawCenter + new Vector2((i - 2) * 32 + 98, 113f) * scaleFactor * drawScale);
				score[i].SetScale(drawScale * 0.5f);
			}
		}
	}

	private void SetScore(int s)
	{
		// The score fills all five digit layers from the right with leading zeros; 1234 shows as
		// 01234, and values above 99999 show as 99999.
		s = Mathf.Clamp(s, 0, 99999);
		for (int i = 0; i < score.Length; i++)
		{
			int digit = s % 10;
			score[score.Length - 1 - i].SetImage(container.texDigit[digit]);
			s /= 10;
		}
	}
}
