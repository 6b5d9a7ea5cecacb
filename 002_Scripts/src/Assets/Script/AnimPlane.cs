using UnityEngine;

// TextureLayer's 3D twin: a plane under "/Animation Planes" (or a menu's UI node) that moves, zooms, fades
// and turns its own transform and material. Positions are the plane's localPosition x/y in world units (the
// callers' numbers read y as going down the screen, from the parent's orientation), the depth is its z;
// scale, flip and rotation act on the pose the scene gave the plane.
[System.Serializable]
public class AnimPlane : MonoBehaviour
{
	private const int KMove = 0, KScale = 1, KFade = 2, KRotate = 3;
	private static readonly PlaneAnimType[] KAnimTypes = { PlaneAnimType.Move, PlaneAnimType.Scale, PlaneAnimType.Fade, PlaneAnimType.Rotate };

	private int id;
	private Rect hitRect;
	private bool enable = true;
	private bool inited;
	private Vector3 baseScale;
	private Quaternion baseRotation;
	private Vector2 curPos;
	private float curScale = 1;
	private float curAlpha = 1;
	private float curRotateX;
	private float curRotate;
	private PlaneFlipType curFlip = PlaneFlipType.None;
	private PlaneAnimType animType = PlaneAnimType.None;
	// one track a kind (Move, Scale, Fade, Rotate); scalar tracks use x
	private Vector2[] animFrom = new Vector2[4];
	private Vector2[] animTo = new Vector2[4];
	private Vector2[] animParam = new Vector2[4];
	private float[] animDuration = new float[4];
	private float[] animElapse = { -1, -1, -1, -1 };
	private int[] animEase = new int[4];
	private WrapMode[] animWrap = new WrapMode[4];

	private void Init()
	{
		if (inited) return;
		inited = true;
		curPos = transform.localPosition;
		baseScale = transform.localScale;
		baseRotation = transform.localRotation;
		if (renderer != null) curAlpha = renderer.material.color.a;
	}

	public virtual int GetId()
	{
		return id;
	}

	public virtual void SetId(int id)
	{
		this.id = id;
	}

	public virtual void SetImage(Texture image)
	{
		renderer.material.mainTexture = image;
	}

	// a disabled plane is not hit
	public virtual Rect GetHitRect()
	{
		return enable ? hitRect : new Rect(-1, -1, 0, 0);
	}

	public virtual void SetHitRect(Rect rc)
	{
		hitRect = rc;
	}

	public virtual void SetPos(Vector2 pos)
	{
		Init();
		ClearAnimation();
		curPos = pos;
		ApplyPos(pos);
	}

	public virtual void SetScale(float scale)
	{
		Init();
		ClearAnimation();
		curScale = scale;
		ApplyScale(scale);
	}

	public virtual void SetAlpha(float alpha)
	{
		Init();
		curAlpha = alpha;
		ApplyAlpha(alpha);
	}

	public virtual void SetFlip(PlaneFlipType flip)
	{
		Init();
		curFlip = flip;
		Apply(KScale);
	}

	public virtual void SetDepth(float depth)
	{
		Init();
		Vector3 p = transform.localPosition;
		p.z = depth;
		transform.localPosition = p;
	}

	// the angle in the screen plane (about the parent's z), in degrees
	public virtual void SetRotate(float angle)
	{
		SetRotate(curRotateX, angle);
	}

	// x: the tilt about the parent's x axis; angle: in the screen plane
	public virtual void SetRotate(float x, float angle)
	{
		Init();
		// a running turn (a circular shake) goes on about the new angle
		animFrom[KRotate].x += angle - curRotate;
		animTo[KRotate].x += angle - curRotate;
		curRotateX = x;
		curRotate = angle;
		Apply(KRotate);
	}

	// the tracks stop and the plane takes its set values back
	public virtual void ClearAnimation()
	{
		Init();
		animType = PlaneAnimType.None;
		for (int i = 0; i < animElapse.Length; i++)
		{
			if (animElapse[i] < 0) continue;
			animElapse[i] = -1;
			Apply(i);
		}
	}

	public virtual void Click(float intense)
	{
		Init();
		Zoom(curScale, curScale * intense, 0.2f, EaseMotionEffect.BackAndForth, 0, WrapMode.Default);
	}

	public virtual void Click()
	{
		Click(1.15f);
	}

	// duration in seconds; intense in world units (Horizontal, Vertical) or degrees (Circular)
	public virtual void Shake(PlaneAnimShakeType type, float duration, float intense)
	{
		Init();
		if (type == PlaneAnimShakeType.Horizontal)
			Move(curPos + new Vector2(-intense, 0), curPos, duration, EaseMotionEffect.Elastic, Vector2.zero, WrapMode.Default);
		else if (type == PlaneAnimShakeType.Vertical)
			Move(curPos + new Vector2(0, intense), curPos, duration, EaseMotionEffect.Elastic, Vector2.zero, WrapMode.Default);
		else
			Rotate(curRotateX, curRotate + intense, curRotate, duration, EaseMotionEffect.Elastic);
	}

	public virtual void Move(Vector2 p1, Vector2 p2, float d, int ease, Vector2 param, WrapMode wrap)
	{
		Init();
		StartAnim(KMove, p1, p2, d, ease, param, wrap);
		ApplyPos(p1);
	}

	public virtual void Zoom(float s1, float s2, float d, int ease, float param, WrapMode wrap)
	{
		Init();
		StartAnim(KScale, new Vector2(s1, 0), new Vector2(s2, 0), d, ease, new Vector2(param, 0), wrap);
		ApplyScale(s1);
	}

	public virtual void Fade(float f1, float f2, float d, int ease, float param, WrapMode wrap)
	{
		Init();
		StartAnim(KFade, new Vector2(f1, 0), new Vector2(f2, 0), d, ease, new Vector2(param, 0), wrap);
		ApplyAlpha(f1);
	}

	// with the tilt x, turns in the screen plane from angle a1 to a2
	public virtual void Rotate(float x, float a1, float a2, float d, int ease)
	{
		Init();
		curRotateX = x;
		StartAnim(KRotate, new Vector2(a1, 0), new Vector2(a2, 0), d, ease, Vector2.zero, WrapMode.Default);
		ApplyRotate(a1);
	}

	public virtual void SetVisible(bool visible)
	{
		renderer.enabled = visible;
	}

	public virtual void SetEnabled(bool enable)
	{
		this.enable = enable;
	}

	public virtual bool IsAnimating()
	{
		return animType != PlaneAnimType.None;
	}

	public virtual float GetAnimProgress()
	{
		float progress = 0;
		for (int i = 0; i < animElapse.Length; i++)
		{
			if (animElapse[i] >= 0) progress = Mathf.Max(progress, animDuration[i] > 0 ? animElapse[i] / animDuration[i] : 1);
		}
		return progress;
	}

	public virtual void Update()
	{
		if (animType == PlaneAnimType.None) return;
		for (int i = 0; i < animElapse.Length; i++)
		{
			if (animElapse[i] < 0) continue;
			animElapse[i] += Time.deltaTime;
			if (animElapse[i] >= animDuration[i])
			{
				if (animWrap[i] == WrapMode.Loop && animDuration[i] > 0)
				{
					animElapse[i] %= animDuration[i];
				}
				else
				{
					// a finished track leaves the plane where its curve ends
					Vector2 end = Track(i, 1);
					if (i == KMove) curPos = end;
					else if (i == KScale) curScale = end.x;
					else if (i == KFade) curAlpha = end.x;
					else curRotate = end.x;
					animElapse[i] = -1;
					animType &= ~KAnimTypes[i];
				}
			}
			Apply(i);
		}
	}

	private void StartAnim(int i, Vector2 from, Vector2 to, float d, int ease, Vector2 param, WrapMode wrap)
	{
		animFrom[i] = from;
		animTo[i] = to;
		animDuration[i] = d;
		animEase[i] = ease;
		animParam[i] = param;
		animWrap[i] = wrap;
		animElapse[i] = 0;
		animType |= KAnimTypes[i];
	}

	private Vector2 Track(int i, float progress)
	{
		return new Vector2(
			Utils.Lerp(animFrom[i].x, animTo[i].x, EaseMotionEffect.Interpolate(progress, animEase[i], new float[] { animParam[i].x })),
			Utils.Lerp(animFrom[i].y, animTo[i].y, EaseMotionEffect.Interpolate(progress, animEase[i], new float[] { animParam[i].y })));
	}

	private Vector2 Current(int i)
	{
		if (animElapse[i] >= 0) return Track(i, animDuration[i] > 0 ? animElapse[i] / animDuration[i] : 1);
		if (i == KMove) return curPos;
		return new Vector2(i == KScale ? curScale : (i == KFade ? curAlpha : curRotate), 0);
	}

	private void Apply(int i)
	{
		Vector2 v = Current(i);
		if (i == KMove) ApplyPos(v);
		else if (i == KScale) ApplyScale(v.x);
		else if (i == KFade) ApplyAlpha(v.x);
		else ApplyRotate(v.x);
	}

	private void ApplyPos(Vector2 pos)
	{
		Vector3 p = transform.localPosition;
		p.x = pos.x;
		p.y = pos.y;
		transform.localPosition = p;
	}

	private void ApplyScale(float scale)
	{
		Vector3 s = baseScale * scale;
		if (curFlip == PlaneFlipType.Horizontal) s.x = -s.x;
		else if (curFlip == PlaneFlipType.Vertical) s.z = -s.z;	// a Unity plane's vertical is its local z
		transform.localScale = s;
	}

	private void ApplyAlpha(float alpha)
	{
		if (renderer == null) return;
		Color c = renderer.material.color;
		c.a = alpha;
		renderer.material.color = c;
	}

	private void ApplyRotate(float angle)
	{
		transform.localRotation = Quaternion.Euler(curRotateX, 0, angle) * baseRotation;
	}
}
