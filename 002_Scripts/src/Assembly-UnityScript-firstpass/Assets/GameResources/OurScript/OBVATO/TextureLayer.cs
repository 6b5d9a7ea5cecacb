/// <summary>
/// Keeps one texture drawn as a rectangle through Unity's immediate-mode GUI, with a resting state
/// (size from rc, center curPos, curScale, curAlpha) and a drawn state (rcAnim, alphaAnim). Move,
/// Zoom and Fade store start, end, duration, ease and wrap for their channel, OR a flag into
/// animType and restart one shared timer, animElapse. Animate, called once per frame, advances that
/// timer by Time.deltaTime, eases each flagged channel and rebuilds rcAnim and alphaAnim without
/// touching the resting state, so it should run before Draw each frame. An animElapse of -1 means
/// idle, and an animation ends once the timer reaches the longest active duration.
/// </summary>
[System.Serializable]
public class TextureLayer
{
	private int id;
	private UnityEngine.Texture image;
	/// <summary>
	/// After Reset only its width and height size the layer; the position comes from curPos.
	/// </summary>
	private UnityEngine.Rect rc;
	private bool visible = true;
	private bool enable = true;
	/// <summary>
	/// Center of the layer, not its corner; every rect built here is centered on it.
	/// </summary>
	private UnityEngine.Vector2 curPos;
	private float curScale;
	private float curAlpha;
	private TextureLayerFlipType curFlip;
	private TextureLayerAnimType animType = TextureLayerAnimType.None;
	private UnityEngine.Rect rcAnim;
	private float alphaAnim;
	/// <summary>
	/// One timer shared by all three channels: -1 means idle, 0 or more means animating.
	/// </summary>
	private float animElapse = -1;
	private float moveDuration;
	private int moveEaseType;
	private UnityEngine.Vector2 moveStartPos;
	private UnityEngine.Vector2 moveEndPos;
	private UnityEngine.Vector2 moveEaseParam;
	private UnityEngine.WrapMode moveWrapMode;
	private float zoomDuration;
	private int zoomEaseType;
	private float zoomStartScale;
	private float zoomEndScale;
	private float zoomEaseParam;
	private UnityEngine.WrapMode zoomWrapMode;
	private float fadeDuration;
	private int fadeEaseType;
	private float fadeStartAlpha;
	private float fadeEndAlpha;
	private float fadeEaseParam;
	private UnityEngine.WrapMode fadeWrapMode;
	public TextureLayer( int id, UnityEngine.Rect rc, UnityEngine.Texture image )
	{
		this.id = id;
		this.rc = rc;
		this.image = image;
		this.Reset();
	}
	public virtual void Reset()
	{
		this.rcAnim = this.rc;
		// Center of rc: for rc (10, 20, 100, 50) this gives (60, 45).
		this.curPos = new UnityEngine.Vector2( rc.x + rc.width*0.5f, rc.y + rc.height*0.5f );
		this.curScale = 1f;
		this.curAlpha = 1f;
		this.alphaAnim = this.curAlpha;
		this.curFlip = TextureLayerFlipType.None;
		this.moveEaseType = 0;
		this.moveWrapMode = UnityEngine.WrapMode.Default;
		this.zoomEaseType = 0;
		this.zoomWrapMode = UnityEngine.WrapMode.Default;
		this.fadeEaseType = 0;
		this.fadeWrapMode = UnityEngine.WrapMode.Default;
		this.ClearAnimation();
	}
	public virtual int GetId()
	{
		return this.id;
	}
	public virtual void SetId( int id )
	{
		this.id = id;
	}
	public virtual UnityEngine.Texture GetImage()
	{
		return this.image;
	}
	public virtual void SetImage( UnityEngine.Texture image )
	{
		this.image = image;
	}
	public virtual UnityEngine.Rect GetHitRect()
	{
		// Uses the resting center and scale, so hits are tested against the resting rect, not
		// rcAnim. With rc 100x50, center (60, 45) and scale 2 this gives (-40, -5, 200, 100).
		return new UnityEngine.Rect( curPos.x - rc.width*0.5f*curScale, curPos.y - rc.height*0.5f*curScale,
														rc.width*curScale, rc.height*curScale );
	}
	public virtual UnityEngine.Rect GetAnimRect()
	{
		return this.rcAnim;
	}
	public virtual void SetRect( UnityEngine.Rect rc )
	{
		// A running animation is dropped so it cannot overwrite rcAnim on the next Animate; SetPos
		// and SetScale do the same.
		this.ClearAnimation();
		this.rc = rc;
		this.rcAnim = this.rc;
	}
	public virtual void SetPos( UnityEngine.Vector2 center )
	{
		this.ClearAnimation();
		this.curPos = center;
		this.rcAnim = new UnityEngine.Rect( center.x - rc.width*0.5f*curScale, center.y - rc.height*0.5f*curScale,
																	rc.width*curScale, rc.height*curScale );
	}
	public virtual void SetScale( float scale )
	{
		this.ClearAnimation();
		this.curScale = scale;
		this.rcAnim = new UnityEngine.Rect( curPos.x - rc.width*0.5f*scale, curPos.y - rc.height*0.5f*scale,
																	rc.width*scale, rc.height*scale );
	}
	public virtual float GetAlpha()
	{
		return this.curAlpha;
	}
	public virtual void SetAlpha( float alpha )
	{
		// No ClearAnimation here, so an active Fade replaces alphaAnim on the next Animate.
		this.curAlpha = alpha;
		this.alphaAnim = this.curAlpha;
	}
	public virtual void SetFlip( TextureLayerFlipType flip )
	{
		this.curFlip = flip;
	}
	public virtual void ClearAnimation()
	{
		this.animElapse = -1;
		this.animType = TextureLayerAnimType.None;
	}
	public virtual void Click( float intense )
	{
		// Assigned rather than ORed, so a click drops any Move or Fade flag; rcAnim is reset to
		// the resting rect because Zoom scales it by s1 = 1 about its current center.
		this.animType = TextureLayerAnimType.Scale;
		this.rcAnim = new UnityEngine.Rect( curPos.x - rc.width*0.5f*curScale, curPos.y - rc.height*0.5f*curScale,
																	rc.width*curScale, rc.height*curScale );
		// Zoom scales are absolute factors, so the 0.2 s pulse lerps between scale 1 and intense
		// whatever curScale was.
		this.Zoom( 1f, intense, 0.2f, EaseMotionEffect.BackAndForth, 0, UnityEngine.WrapMode.Default );
	}
	public virtual void Click()
	{
		this.Click( 1.15f );
	}
	public virtual void Shake( bool horizontal, float intense )
	{
		// The layer starts displaced by intense (left when horizontal, lower on screen in GUI
		// coordinates otherwise) and eases back to curPos over 0.3 s.
		this.animType = TextureLayerAnimType.Move;
		if( horizontal )
		{
			this.Move( curPos + new UnityEngine.Vector2( -intense, 0f ), curPos, 0.3f,
								EaseMotionEffect.Elastic, UnityEngine.Vector2.zero, UnityEngine.WrapMode.Default );
		}
		else
		{
			this.Move( curPos + new UnityEngine.Vector2( 0f, intense ), curPos, 0.3f,
								EaseMotionEffect.Elastic, UnityEngine.Vector2.zero, UnityEngine.WrapMode.Default );
		}
	}
	public virtual void Move( UnityEngine.Vector2 p1, UnityEngine.Vector2 p2, float d, int ease,
																UnityEngine.Vector2 param, UnityEngine.WrapMode wrap )
	{
		this.moveStartPos = p1;
		this.moveEndPos = p2;
		this.moveDuration = d;
		this.moveEaseType = ease;
		this.moveEaseParam = param;
		this.moveWrapMode = wrap;
		
		// ORed so Move, Zoom and Fade can run together, but resetting animElapse restarts the
		// timing of any channel already running.
		this.animType |= TextureLayerAnimType.Move;
		this.animElapse = 0;
		
		// Recenters the drawn rect on p1 at its current drawn size; Animate rebuilds it from rc on
		// the next frame.
		this.rcAnim = new UnityEngine.Rect( p1.x - rcAnim.width*0.5f, p1.y - rcAnim.height*0.5f,
																rcAnim.width, rcAnim.height );
	}
	public virtual void Zoom( float s1, float s2, float d, int ease, float param, UnityEngine.WrapMode wrap )
	{
		this.zoomStartScale = s1;
		this.zoomEndScale = s2;
		this.zoomDuration = d;
		this.zoomEaseType = ease;
		this.zoomEaseParam = param;
		this.zoomWrapMode = wrap;
		
		this.animType |= TextureLayerAnimType.Scale;
		this.animElapse = 0;
		
		// Scales rcAnim by s1 about its own center: (0, 0, 100, 50) with s1 = 0.5 becomes (25,
		// 12.5, 50, 25), still centered on (50, 25).
		this.rcAnim = new UnityEngine.Rect( rcAnim.x + rcAnim.width*0.5f*(1-s1), rcAnim.y + rcAnim.height*0.5f*(1-s1),
																rcAnim.width*s1,rcAnim.height*s1 );
	}
	public virtual void Fade( float f1, float f2, float d, int ease, float param, UnityEngine.WrapMode wrap )
	{
		this.fadeStartAlpha = f1;
		this.fadeEndAlpha = f2;
		this.fadeDuration = d;
		this.fadeEaseType = ease;
		this.fadeEaseParam = param;
		this.fadeWrapMode = wrap;
		
		this.animType |= TextureLayerAnimType.Fade ;
		this.animElapse = 0;
		
		this.alphaAnim = f1;
	}
	public virtual void SetVisible( bool visible )
	{
		this.visible = visible;
	}
	public virtual bool IsVisible()
	{
		return visible;
	}
	public virtual void SetEnabled( bool enable )
	{
		this.enable = enable;
	}
	public virtual bool IsEnabled()
	{
		return enable;
	}
	public virtual bool IsAnimating()
	{
		return this.animElapse >= 0;
	}
	public virtual float GetAnimProgress()
	{
		// Elapsed time over the longest duration among flagged channels: Move 0.3 s and Scale 0.2
		// s at 0.25 s elapsed gives about 0.83. With no positive duration the divisor is 0, and a
		// positive elapse then yields infinity, which Animate treats as finished.
		return this.animElapse / UnityEngine.Mathf.Max( ( animType & TextureLayerAnimType.Move ) == TextureLayerAnimType.Move ? moveDuration : 0,
			UnityEngine.Mathf.Max( ( animType & TextureLayerAnimType.Scale ) == TextureLayerAnimType.Scale ? zoomDuration : 0,
				( animType & TextureLayerAnimType.Fade ) == TextureLayerAnimType.Fade ? fadeDuration : 0 ) );
	}
	public virtual void Animate()
	{
		if( this.animElapse >= 0 )
		{
			this.animElapse += UnityEngine.Time.deltaTime;
			// Each channel starts from its resting value, so a channel past its duration with
			// neither Loop nor ClampForever shows the resting value for the rest of the animation.
			UnityEngine.Vector2 nextPos = curPos;
			float nextScale = curScale;
			float nextAlpha = curAlpha;
			float progress;
			if( ( this.animType & TextureLayerAnimType.Move ) == TextureLayerAnimType.Move && moveDuration > 0 )
			{
				progress = this.animElapse / this.moveDuration;
				if( progress < 1 )
				{
					// Each axis is eased separately, taking its own component of moveEaseParam as
					// the curve parameter.
					nextPos.x = Utils.Lerp( moveStartPos.x, moveEndPos.x, EaseMotionEffect.Interpolate( progress, moveEaseType, 
																																								new float[]{ moveEaseParam.x } ) );
					nextPos.y = Utils.Lerp( moveStartPos.y, moveEndPos.y, EaseMotionEffect.Interpolate( progress, moveEaseType, 
																																								new float[]{ moveEaseParam.y } ) );
				}
				else if( moveWrapMode == UnityEngine.WrapMode.Loop )
				{
					nextPos = moveStartPos;
					// Only Move loops: calling Move sets animElapse back to 0, so GetAnimProgress
					// never reaches 1 and the loop runs until ClearAnimation, restarting any Zoom
					// or Fade in step.
					this.Move( moveStartPos, moveEndPos, moveDuration, moveEaseType, moveEaseParam, moveWrapMode );
				}
				else if( moveWrapMode == UnityEngine.WrapMode.ClampForever )
				{
					nextPos = moveEndPos;
				}
			}
			if( ( animType & TextureLayerAnimType.Scale ) == TextureLayerAnimType.Scale && zoomDuration > 0 )
			{
				progress = animElapse / zoomDuration;
				if( progress < 1 )
				{
					nextScale = Utils.Lerp( zoomStartScale, zoomEndScale, 
																	EaseMotionEffect.Interpolate( progress, zoomEaseType, new float[]{ zoomEaseParam } ) );
				}
				else if( zoomWrapMode == UnityEngine.WrapMode.ClampForever )
				{
					nextScale = zoomEndScale;
				}
			}
			if( ( animType & TextureLayerAnimType.Fade ) == TextureLayerAnimType.Fade && fadeDuration > 0 )
			{
				progress = animElapse / fadeDuration;
				if( progress < 1 )
				{
					nextAlpha = Utils.Lerp( fadeStartAlpha, fadeEndAlpha, 
																	EaseMotionEffect.Interpolate( progress, fadeEaseType, new float[]{ fadeEaseParam } ) );
				}
				else if( fadeWrapMode == UnityEngine.WrapMode.ClampForever )
				{
					nextAlpha = fadeEndAlpha;
				}
			}
			// Built from rc's size and nextScale, not from the rect Move or Zoom set up, so it
			// replaces that rect from the first frame on.
			this.rcAnim = new UnityEngine.Rect( nextPos.x - rc.width*0.5f*nextScale, nextPos.y - rc.height*0.5f*nextScale,
																	rc.width*nextScale, rc.height*nextScale );
			this.alphaAnim = nextAlpha;
			// Checked after rcAnim and alphaAnim are written, so the last computed values stay in
			// place once the animation ends.
			if( GetAnimProgress() >= 1 )
			{
				ClearAnimation();
			}
		}
	}
	public virtual void Draw()
	{
		// Nothing is drawn without an image.
		if( image == null ) return;
		UnityEngine.Matrix4x4 mx = UnityEngine.Matrix4x4.identity;
		if( curFlip == TextureLayerFlipType.Horizontal )
		{
			// Maps each x to 2 * rcAnim.x + rcAnim.width - x: with x 10 and width 100, 10 goes to
			// 110 and 110 to 10, mirroring the texture in place.
			mx.SetRow( 0, new UnityEngine.Vector4( -1, 0, 0, 2*rcAnim.x+rcAnim.width ) );
		}
		else if( curFlip == TextureLayerFlipType.Vertical )
		{
			mx.SetRow( 1, new UnityEngine.Vector4( 0, -1, 0, 2*rcAnim.y+rcAnim.height ) );
		}
		// GUI.matrix and GUI.DrawTexture are immediate-mode calls, so Draw must run inside OnGUI.
		UnityEngine.GUI.matrix = mx;
		UnityEngine.Color defColor = UnityEngine.GUI.color;
		UnityEngine.Color c = UnityEngine.GUI.color;
		c.a = alphaAnim;
		UnityEngine.GUI.color = c;
		// Alpha goes through GUI.color, so the saved color is restored and the matrix set back to
		// identity afterwards, leaving later GUI drawing untinted and unflipped.
		UnityEngine.GUI.DrawTexture( rcAnim, image );
		UnityEngine.GUI.color = defColor;
		UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.identity;
	}
}
