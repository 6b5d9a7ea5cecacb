using System;
using UnityEngine;

// An item of CircularMenuLayout: its angle on the circle and its position.
[Serializable]
public class CircularMenuLayoutItem
{
	private Vector2 pos = new Vector2(0, 0);
	private float degree = 0;

	public virtual void SetPos(Vector2 pos)
	{
		this.pos = pos;
	}

	public virtual void SetDegree(float degree)
	{
		this.degree = degree;
	}

	public virtual float GetDegree()
	{
		return this.degree;
	}
}
