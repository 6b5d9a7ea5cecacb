/*
 * Holds a position and a scale for one scroll-menu entry, starting at the origin with scale 1,
 * through plain getters and setters.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ScrollMenuLayoutItem
{
	public ScrollMenuLayoutItem()
	{
		this.pos =  new Vector2
				(0, 0);
		scale = 1f;
	}

	private Vector2 pos;

	private float scale;

	public virtual void SetPos(Vector2 pos)
	{
		this.pos = pos;
	}

	public virtual Vector2 GetPos()
	{
		return this.pos;
	}

	public virtual void SetScale(float scale)
	{
		this.scale = scale;
	}

	public virtual float GetScale()
	{
		return this.scale;
	}
}
