/*
 * Drives a player character through a CharacterController. Each Update reads touch or keyboard
 * input, smooths horizontal speed, applies gravity and jumps, moves the controller, and then
 * refreshes effects, item countdowns, camera framing and any timed status change. Tuning values
 * are kept as invariant-culture strings: UpdateValue picks them per difficulty, and LoadOnGUIValue
 * parses them back into the movement and jump fields whenever spawning, revival or item expiry
 * must undo item changes. SetStatus is the hub of a status machine: for each CharacterStatus it
 * sets control, joystick visibility, timers, effects and animation, and OnTimer reacts to the
 * timer ids it schedules. Wing, magnet, blink, fuel and time items raise flags and switch to
 * ChangeBoxValue or a boost status, whose countdown is tracked both by timer entries and by tick
 * fields shown through matchInfo.
 */
using System;
using System.Globalization;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("2D Platformer/Platformer Controller")]
[RequireComponent(typeof(CharacterController))]
public partial class PlatformerController : MonoBehaviour
{
	/// <summary>
	/// Static and not serialized, so every instance shares one value; Awake and LoadOnGUIValue both
	/// clear it.
	/// </summary>
	[System.NonSerialized]
	public static bool showOnGUI;
	public GameLogic gameLogic;
	public GameSettingManager gameSettingManager;
	public PlatformGenerator platformGenerator;
	public MatchInfo matchInfo;
	public ScreenControl screenControl;
	public GameLevelManager gameLevelManager;
	public GameObject fxJumpPrefab;
	public GameObject fxPowerJumpPrefab;
	/// <summary>
	/// CanUseWingFlag gates whether SetShowWing may start the wing. haveUseWingFlag marks the wing
	/// as running, and while it is set, box-value countdowns use the booster duration.
	/// </summary>
	public bool
		CanUseWingFlag = true,
		haveUseWingFlag;
	public bool CanUseBlinkFlag = true;
	public bool CanUseFuelFlag;
	public bool CanUseMagentFlag = true;
	/// <summary>
	/// Static, so it is shared by every instance. It is set by SetShowMagent, cleared on Spawn, and
	/// while true it stretches box-value countdowns to the booster duration.
	/// </summary>
	[System.NonSerialized]
	public static bool haveUseMagentFlag;
	/// <summary>
	/// Entering FallCliff sets this and SetShowTime consumes it. haveUseTimeFlag makes the
	/// KFallCliffDeath timeout skip OnDeath.
	/// </summary>
	public bool CanUseTimeFlag;
	bool haveUseTimeFlag;
	/// <summary>
	/// Recomputed every frame in UpdateSmoothedMovementDirection: true while grounded, false in the
	/// air.
	/// </summary>
	public bool CanUseRocketFlag;
	public SaveMeCtrl saveMeCtrl;
	public bool getHighesetFlag = true;	//标记经验泡泡出现
	/// <summary>
	/// Gravity multipliers while rising and while falling, plus the target run speed. Spawn
	/// overwrites these start values from the text fields, so for example 0.9 becomes 0.6 from
	/// verticalSpeedUpText.
	/// </summary>
	float verticalSpeedUpOnGUI = 0.9f;
	float verticalSpeedDownOnGUI = 1.0f;
	float targetSpeedAcc = 15;
	public PlatformerControllerMovement movement;
	public PlatformerControllerJumping jump = new PlatformerControllerJumping();
	PlatformerPlayerAnimation platformerPlayerAnimation;
	CameraTargetAttributes cameraTargetAttributes;
	CharacterController controller;
	/// <summary>
	/// When set, horizontal input moves this platform instead of the character, and Update carries
	/// the character by the platform's per-frame delta.
	/// </summary>
	Transform activePlatform;
	Vector3 activePlatformLastPosition;
	/// <summary>
	/// Platform velocity of the last frame; ApplyJumping copies it into inAirVelocity so a jump
	/// inherits the platform's motion.
	/// </summary>
	Vector3 lastPlatformVelocity = Vector3.zero;
	public Texture2D texSpeed, texJump;
	TextureLayer joystickSpeed, joystickJump;
	bool joystickSpeedEnabled, joystickJumpEnabled;
	/// <summary>
	/// The Begin flags are true only on the first frame a touch lands on a button; the plain flags
	/// stay true every frame the touch is held.
	/// </summary>
	bool touchJumpBegin, touchJump;
	bool touchSpeedBegin, touchSpeed;
	CharacterStatus status = CharacterStatus.Normal;
	CharacterStatus statusNext;
	CharacterStatus statusLast;
	/// <summary>
	/// statusElapse below zero means no timed status. Otherwise Update advances it, and once it
	/// reaches statusDuration it switches to statusNext; statusLast is what SetStatus(LastStatus)
	/// restores.
	/// </summary>
	float statusElapse = -1.0f;
	float statusDuration;
	bool canControl = true;
	bool saveLifeFlag = false;
	/// <summary>
	/// Each tick is -1 while idle and otherwise counts seconds since its effect began.
	/// </summary>
	float fallCliffAnimTick = -1.0f;
	float boosterEffectTick = -1.0f;
	float boxValueEffectTick = -1.0f;
	GameObject fxTrail, fxInAir, fxPlatformDust, fxSpeedLine, fxPowerUp, fxPowerUpStart, fxBooster;
	GameObject fxTime, fxBlink, fxMagent, fxWing;
	[System.NonSerialized]
	public Vector3 spawnPoint;
	/// <summary>
	/// Updated on every grounded frame; SaveLife and Blink search for a safe landing point near it.
	/// </summary>
	Vector3 lastGroundedPosition;
	Timer timer;
	/// <summary>
	/// Index into GameConstants.KDressKeys, or KDressItemNone when no dress part matched.
	/// </summary>
	int dress = GameConstants.KDressItemNone;
	/// <summary>
	/// 0 to 3 for Easy, Normal, Hard and Survival. Only 1 and 2 change tuning in UpdateValue, and
	/// only 1 shows the bubble in ApplyJumping and ApplyGravity.
	/// </summary>
	int curDifficulty;
	/// <summary>
	/// Master copies of the tuning. They are parsed with the invariant culture, so "0.6" reads the
	/// same in any locale.
	/// </summary>
	string maxFallSpeedText = "10.0"; //Max Speed, 最大速度
	string jumpHeightText = "1.0"; //Height,游戏起始高度
	string jumpExtraHeightText = "4.1"; //extra height, 多段跳极限高度
	string verticalSpeedUpText = "0.6"; //verticalSpeedUpOnGUI, 角色上升速度
	string verticalSpeedDownText = "1.0"; //verticalSpeedDownOnGUI, 角色下降速度
	string targetSpeedAccText = "15.0"; //targetSpeedAcc, 角色加速度
	string openBigLevel2Text = "0.0"; //进入大关卡的控制
	/// <summary>
	/// Set by the height and speed box values; when ChangeBoxValue starts with it set, wing and
	/// magnet are switched off.
	/// </summary>
	bool haveUseBoxValue;
	bool haveUsedWingFlag = true;
	/// <summary>
	/// Holds the multi-jump limit that the wing replaces with 1000, so SetShowWing(false) can put
	/// it back.
	/// </summary>
	int savedMaxMultipleJumpCount = 1;
	bool haveUseBlinkFlag;
	bool haveUseFuelFlag;


	// Use this for initialization
	public virtual void Awake() {
		// Components are fetched first because Spawn, called at the end of Awake, already uses the
		// animation and the timer.
		platformerPlayerAnimation = (PlatformerPlayerAnimation)GetComponent(typeof(PlatformerPlayerAnimation));
		cameraTargetAttributes = (CameraTargetAttributes)GetComponent(typeof(CameraTargetAttributes));
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		timer = (Timer)GetComponent(typeof(Timer));
		movement.container = this;
		// The 320x480 screen profile halves every joystick measure.
		float uiScale = Utils.GetScreenResProfile() != GameConstants.KScreenRes320480 ? 1.0f : 0.5f;
		// The speed button is drawn at 80% of its texture size, anchored to the bottom and pushed
		// 50 scaled pixels past the left edge; a 128 px texture at scale 1 gives a 102.4 px square
		// whose top is at Screen.height - 102.4.
		if (texSpeed != null)
			joystickSpeed =
				new TextureLayer(0,
					new Rect(-50 * uiScale, (Screen.height - texSpeed.height * 0.8f * uiScale),
						texSpeed.width * 0.8f * uiScale, texSpeed.height * 0.8f * uiScale), texSpeed);
		// The jump button's x uses the full texture width while its size uses 80%, so at scale 1 a
		// 128 px texture starts at Screen.width - 78 and extends 24.4 px past the right edge.
		if (texJump != null)
			joystickJump =
				new TextureLayer(0,
					new Rect((Screen.width - texJump.width * uiScale + 50 * uiScale), (Screen.height - texJump.height * 0.8f * uiScale),
						texJump.width * 0.8f * uiScale, texJump.height * 0.8f * uiScale), texJump);
		// Each path must exist under the character: Find returns null for a missing child, and
		// reading .gameObject then throws.
		fxTrail = transform.Find("Effect/Trail").gameObject;
		fxInAir = transform.Find("Effect/In Air").gameObject;
		fxPlatformDust = transform.Find("Effect/Platform Dust").gameObject;
		fxSpeedLine = transform.Find("Effect/Speed Line").gameObject;
		fxPowerUp = transform.Find("Effect/Power Up").gameObject;
		fxPowerUpStart = transform.Find("Effect/Power Up Start").gameObject;
		fxBooster = transform.Find("Effect/Booster").gameObject;
		fxTime = transform.Find("Effect/Time").gameObject;
		fxBlink = transform.Find("Effect/Blink").gameObject;
		fxMagent = transform.Find("Effect/Magent").gameObject;
		fxWing = transform.Find("Effect/Wing").gameObject;
		// With a null target UpdateEffect turns off every continuous effect and hides the booster
		// buff, so the character starts with no effects showing.
		UpdateEffect(null, false);
		// spawnPoint must be set before Spawn, which moves the character there.
		spawnPoint = gameLogic.characterHomePoint;
		// Any difficulty outside these four leaves curDifficulty at 0, the Easy tuning.
		GameDifficulty difficulty = gameLevelManager.GetCurGameLevel().difficulty;
		if (difficulty == GameDifficulty.Easy)
			curDifficulty = 0;
		else if (difficulty == GameDifficulty.Normal)
			curDifficulty = 1;
		else if (difficulty == GameDifficulty.Hard)
			curDifficulty = 2;
		else if (difficulty == GameDifficulty.Survival)
			curDifficulty = 3;
		// Must run before Spawn, because Spawn's LoadOnGUIValue parses the text fields that
		// UpdateValue rewrites.
		UpdateValue();
		Spawn();
		showOnGUI = false;
		//Preloading sound :3
		Utils.PlaySfx("jump", 0.0f);
		Utils.PlaySfx("pickup", 0.0f);
	}

	// Update is called once per frame
	public virtual void Update() {
		// Pause freezes everything, gravity included; Win only keeps the camera updated with zero
		// velocity.
		if (status == CharacterStatus.Pause)
			return;
		if (status == CharacterStatus.Win) {
			UpdateCameraAttributes(new Vector3());
			return;
		}
		// Touch flags are refreshed before the jump check so that the Begin flags describe this
		// frame.
		UpdateTouchStatus();
		if (IsJumpButtonPressed() && canControl) {
			// During SaveLife, a jump press with control granted skips the rest of the revival
			// countdown and goes straight to statusNext.
			if (status == CharacterStatus.SaveLife) {
				SetStatus(statusNext);
			} else {
				// Records the press time instead of jumping at once; ApplyJumping accepts the
				// press for jump.timeout seconds, so a press just before landing still jumps.
				jump.lastButtonTime = Time.time;
			}
		}
		if (activePlatform != null) {
			UpdateActivePlatformMovement();
		} else {
			UpdateSmoothedMovementDirection();
		}
		// Gravity runs before jumping, so a jump started this frame keeps its full launch speed
		// until the next frame's gravity.
		ApplyGravity();
		ApplyJumping();
		if (activePlatform != null) {
			Vector3 platformMoveDelta = activePlatform.position - activePlatformLastPosition;
			transform.position = transform.position + platformMoveDelta;
			// Stored as a velocity, so a jump can hand it to inAirVelocity.
			lastPlatformVelocity = platformMoveDelta / Time.deltaTime;
		} else {
			lastPlatformVelocity = new Vector3();
		}
		Vector3 lastPosition = transform.position;
		// Per-second velocity from horizontal run speed, vertical speed and air drift; scaled by
		// deltaTime below to get this frame's displacement.
		Vector3 currentMovementOffset = movement.direction * movement.speed + new Vector3(0, movement.verticalSpeed, 0) +
		                               movement.inAirVelocity;
		currentMovementOffset *= Time.deltaTime;
		movement.collisionFlags = controller.Move(currentMovementOffset);
		// Measured from the actual displacement after collisions, so a blocked move yields a
		// smaller velocity than requested.
		movement.velocity = (transform.position - lastPosition) / Time.deltaTime;
		// Rotation is skipped for a near-zero direction, because LookRotation needs a nonzero
		// vector.
		if (movement.direction.sqrMagnitude > 0.01f)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(movement.direction),
				Time.deltaTime * movement.rotationSmoothing);
		if (controller.isGrounded) {
			lastGroundedPosition = transform.position;
			movement.inAirVelocity = new Vector3();
			if (jump.jumping) {
				jump.jumping = false;
				jump.multipleJumpCount = 0;
				platformerPlayerAnimation.DidLand();
				// inAirVelocity has just been zeroed, so this is only direction times speed.
				Vector3 relativeVelocity = movement.direction * movement.speed + movement.inAirVelocity;
				if (relativeVelocity.sqrMagnitude > 0.01f)
					movement.direction = relativeVelocity.normalized;
			}
		}
		// Movement effects are only updated in Normal or in any status that carries the AutoRun
		// bits.
		if (status == CharacterStatus.Normal || (status & CharacterStatus.AutoRun) == CharacterStatus.AutoRun) {
			UpdateEffect(fxInAir, jump.jumping);
			UpdateEffect(fxPlatformDust, !jump.jumping);
			UpdateEffect(fxSpeedLine, movement.speedModifier > 1);
			UpdateEffect(fxPowerUp, IsSpeedUpButtonHold());
			UpdateEffect(fxPowerUpStart, IsSpeedUpButtonPressed());
			UpdateEffect(fxBooster, status == CharacterStatus.AutoRunNoFallBoost);
		}
		if (fallCliffAnimTick >= 0)
			fallCliffAnimTick += Time.deltaTime;
		// Progress falls from 1 to 0 over the booster duration, and the alert starts a warning
		// lead before the end. With a 10 s duration and a 3 s lead, at 7 s the progress is 0.3 and
		// the alert is on.
		if (boosterEffectTick >= 0) {
			boosterEffectTick += Time.deltaTime;
			float progress = 1.0f - boosterEffectTick / GameConstants.KItemBoosterEffectDuration;
			bool showAlert = boosterEffectTick >= GameConstants.KItemBoosterEffectDuration - GameConstants.KItemBoosterEffectGoneWarningAhead;
			matchInfo.UpdateItemProgress(progress, showAlert);
			if (progress <= 0)
				boosterEffectTick = -1.0f;
		}
		if (boxValueEffectTick >= 0) {
			boxValueEffectTick += Time.deltaTime;
			// The duration is truncated to int. A running magnet or wing uses the booster
			// duration, and the alert only turns on once the full duration has elapsed.
			int BOX_VALUE_DURATION = (int)GameConstants.KBoxValueDuration;
			if (haveUseMagentFlag) BOX_VALUE_DURATION = (int)GameConstants.KItemBoosterEffectDuration;
			if (haveUseWingFlag) BOX_VALUE_DURATION = (int)GameConstants.KItemBoosterEffectDuration;
			float progress = 1.0f - boxValueEffectTick / BOX_VALUE_DURATION;
			bool showAlert = boxValueEffectTick >= BOX_VALUE_DURATION;
			matchInfo.UpdateItemProgress(progress, showAlert);
			if (progress <= 0)
				boxValueEffectTick = -1.0f;
		}
		UpdateCameraAttributes(movement.velocity);
		// A duration of 0 disables the timeout even when elapse is counting.
		if (statusElapse >= 0.0f && statusDuration > 0.0f) {
			statusElapse += Time.deltaTime;
			if (statusElapse >= statusDuration)
				SetStatus(statusNext);
		}
		// gameLogic is told about the character every frame it is not paused or won.
		gameLogic.OnCharacterStatusUpdate(gameObject);
	}

	public virtual void FixedUpdate() {
		// Pins the character to z = 0 every physics step, keeping movement in the 2D plane.
		Vector3 position = transform.position;
		position.z = 0;
		transform.position = position;
	}

	public virtual void UpdateValue() {
		// Easy and Survival keep the field defaults. The new strings only take effect the next
		// time LoadOnGUIValue parses them.
		if (curDifficulty == 1) {
			maxFallSpeedText = "6.0"; //Max Speed, 最大速度
			jumpHeightText = "0.8"; //Height,游戏起始高度
			jumpExtraHeightText = "2.1"; //extra height, 多段跳极限高度
		} else if (curDifficulty == 2) {
			maxFallSpeedText = "15.0"; //Max Speed, 最大速度
			jumpHeightText = "0.8"; //Height,游戏起始高度
			jumpExtraHeightText = "3.1"; //extra height, 多段跳极限高度
			targetSpeedAccText = "18.0";
		}
	}

	/// <summary>
	/// Entering ChangeBoxValue with haveUseBoxValue set switches off wing and magnet, and that can
	/// reload jump.height. The multiplier is applied afterwards so it is not wiped: 0.8 with num
	/// 1.5 gives 1.2.
	/// </summary>
	public virtual void SetHeightBoxValue(float num) {
		haveUseBoxValue = true;
		SetStatus(CharacterStatus.ChangeBoxValue);
		jump.height *= num;
	}

	/// <summary>
	/// Nothing resets targetSpeedAcc first, so repeated calls compound: 15 becomes 18 and then 21.6
	/// with num 1.2.
	/// </summary>
	public virtual void SetSpeedBoxValue(float num) {
		haveUseBoxValue = true;
		SetStatus(CharacterStatus.ChangeBoxValue);
		targetSpeedAcc *= num;
	}

	//recover character's giftbox attribute
	public virtual void LoadOnGUIValue() {
		// maxFallSpeed is truncated to int, so "10.0" gives 10. This method also writes the global
		// GameConstants.OpenBigLevel2. float.Parse throws on a malformed string.
		movement.maxFallSpeed = (int)float.Parse(maxFallSpeedText, CultureInfo.InvariantCulture);
		jump.height = float.Parse(jumpHeightText, CultureInfo.InvariantCulture);
		jump.extraHeight = float.Parse(jumpExtraHeightText, CultureInfo.InvariantCulture);
		verticalSpeedUpOnGUI = float.Parse(verticalSpeedUpText, CultureInfo.InvariantCulture);
		verticalSpeedDownOnGUI = float.Parse(verticalSpeedDownText, CultureInfo.InvariantCulture);
		targetSpeedAcc = float.Parse(targetSpeedAccText, CultureInfo.InvariantCulture);
		GameConstants.OpenBigLevel2 = float.Parse(openBigLevel2Text, CultureInfo.InvariantCulture);
		showOnGUI = false;
	}

	/// <summary>
	/// Order matters: movement and jump are reset before the tuning is parsed. Tools are re-enabled
	/// before magnet and wing are turned off, and every item flag is cleared before the character
	/// moves. Finally NoControl leaves it uncontrolled until another SetStatus call.
	/// </summary>
	public virtual void Spawn() {
		movement.Reset();
		jump.Reset();
		LoadOnGUIValue(); //recover character's giftbox attribute
		saveMeCtrl.DisableShow();
		CtrlCanUseTool(true);
		haveUseBoxValue = false;
		SetShowMagent(false);
		SetShowWing(false);
		haveUsedWingFlag = false; //haveUsedWing flag
		haveUseWingFlag = false;
		haveUseBlinkFlag = false;
		CanUseFuelFlag = false;
		haveUseFuelFlag = false;
		haveUseMagentFlag = false;
		CanUseTimeFlag = false;
		haveUseTimeFlag = false;
		UpdateMoveSpeed(1.0f);
		transform.position = spawnPoint;
		lastGroundedPosition = spawnPoint;
		timer.Reset();
		ClearSafeLifeStatus();
		// Makes a later SetStatus(LastStatus) return to Normal and not to a status from the
		// previous life.
		statusLast = CharacterStatus.Normal;
		SetStatus(CharacterStatus.NoControl);
		platformerPlayerAnimation.ResetMovement();
	}

	public virtual void OnDeath() {
		gameLogic.OnDeath();
	}

	public virtual CharacterStatus GetStatus() {
		return status;
	}

	public virtual float GetSpeed() {
		return movement.speed;
	}

	public virtual Vector3 GetVelocity() {
		return movement.velocity;
	}

	public virtual bool IsMoving() {
		return movement.isMoving;
	}

	public virtual bool IsJumping() {
		return jump.jumping;
	}

	/// <summary>
	/// Reads the flags from the last controller.Move, so it reflects the previous frame's
	/// collision.
	/// </summary>
	public virtual bool IsTouchingCeiling() {
		return (movement.collisionFlags & CollisionFlags.CollidedAbove) != 0;
	}

	public virtual bool IsGrounded() {
		return controller.isGrounded;
	}

	public virtual Vector3 GetDirection() {
		return movement.direction;
	}

	public virtual float GetHangTime() {
		return movement.hangTime;
	}

	public virtual void SetStatus(CharacterStatus status) {
		// LastStatus is a sentinel: status is marked as LastStatus and the call recurses with
		// statusLast. The inner call sees isRestoringLastStatus and skips re-adding timers and
		// resetting ticks, so a boost paused by Pause resumes where it was instead of restarting.
		if (status == CharacterStatus.LastStatus) {
			this.status = CharacterStatus.LastStatus;
			SetStatus(statusLast);
			return;
		}
		// this.status still holds the previous status here; the branches below rely on that for
		// statusLast, and it is only overwritten after them.
		bool isRestoringLastStatus = this.status == CharacterStatus.LastStatus;
		if (status == CharacterStatus.Pause) {
			canControl = false;
			statusLast = this.status;
			UpdateJoystick(false, false);
		} else if (status == CharacterStatus.Win) {
			canControl = false;
			statusElapse = -1.0f;
			statusDuration = 0;
			statusLast = this.status;
			UpdateJoystick(false, false);
		} else if (status == CharacterStatus.FallCliff) {
			if (gameLogic.lifeLeft <= 1)
				screenControl.ShowUseTimeTool();
			canControl = false;
			statusElapse = -1.0f;
			statusDuration = 0;
			statusLast = this.status;
			UpdateJoystick(false, false);
			CtrlCanUseTool(false);
		}
		else if ((status & CharacterStatus.NoControl) == CharacterStatus.NoControl) {
			canControl = false;
			statusElapse = -1.0f;
			statusDuration = 0;
			statusNext = CharacterStatus.Normal;
			UpdateJoystick(false, false);
			ClearSafeLifeStatus();
		} else if (status == CharacterStatus.SaveLife) {
			movement.Reset();
			jump.Reset();
			UpdateMoveSpeed(1.0f);
			canControl = false;
			UpdateJoystick(false, false);
			if (!saveLifeFlag) {
				statusElapse = 0.0f;
				statusDuration = 3.0f;
				statusLast = CharacterStatus.Normal;
				statusNext = CharacterStatus.AutoRun;
				Vector2 renewPos = platformGenerator.FindSafeRenewPoint(lastGroundedPosition);
				if (renewPos.x >= 0) {
					transform.position = renewPos + new Vector2(0, 4);
				} else {
					transform.position = gameLogic.characterRenewPoint + new Vector2(0, 4);
				}
				saveLifeFlag = true;
			}
			LoadOnGUIValue();//recover character's giftbox attribute
			SetShowMagent(false);
			SetShowWing(false);
			haveUseBoxValue = false;
			CtrlCanUseTool(true);
		} else {
			canControl = true;
			statusElapse = -1.0f;
			statusDuration = 0;
			statusNext = CharacterStatus.Normal;
			UpdateJoystick(movement.speedModifierEnabled, !(status == CharacterStatus.AutoRunNoJump || status == CharacterStatus.AutoRunNoFallBoost));
			ClearSafeLifeStatus();
		}
		this.status = status;
		if (status == CharacterStatus.Normal || (status & CharacterStatus.AutoRun) == CharacterStatus.AutoRun)
			UpdateEffect(fxTrail, true);
		else
			UpdateEffect(null, false);
		// The item and death timers only pause while the status is Pause.
		if (status == CharacterStatus.Pause)
			timer.Pause();
		else timer.Resume();
		// Restoring FallCliff after a pause does not schedule a second death timer. The camera
		// tick restarts on every entry.
		if (status == CharacterStatus.FallCliff) {
			if (!isRestoringLastStatus)
				timer.AddTimer(TimerId.KFallCliffDeath, 2);
			fallCliffAnimTick = 0;
		} else {
			fallCliffAnimTick = -1;
		}
		// A new boost clears all item timers and schedules its end, plus a jump-restore event one
		// warning lead earlier. It also cancels any running box-value item and reloads the base
		// tuning.
		if (status == CharacterStatus.AutoRunNoFallBoost) {
			if (!isRestoringLastStatus) {
				timer.RemoveTimer(TimerId.KChangeBoxValue);
				timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
				timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
				timer.AddTimer(TimerId.KAutoRunNoFallBoost, GameConstants.KItemBoosterEffectDuration);
				timer.AddTimer(TimerId.KAutoRunNoFallBoostRestoreJump,
					GameConstants.KItemBoosterEffectDuration -
					GameConstants.KItemBoosterEffectGoneWarningAhead);
				boosterEffectTick = 0;
				if (boxValueEffectTick >= 0) {
					print("boxValueEffectTick:" + boxValueEffectTick);
					SetShowMagent(false);
					SetShowWing(false);
					haveUseBoxValue = false;
				}
				boxValueEffectTick = -1;
				LoadOnGUIValue();//recover character's giftbox attribute
				CanUseFuelFlag = true;
			}
		} else if (status == CharacterStatus.ChangeBoxValue) {
			if (!isRestoringLastStatus) {
				timer.RemoveTimer(TimerId.KChangeBoxValue);
				timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
				timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
				if (boosterEffectTick >= 0)
					RestoreFromBoost(false);
				// A height or speed box value uses KBoxValueDuration and switches wing and magnet
				// off. Magnet or wing alone use the booster duration instead.
				int BOX_VALUE_DURATION = (int)GameConstants.KBoxValueDuration;
				if (haveUseBoxValue) {
					SetShowWing(false);
					SetShowMagent(false);
				} else if (haveUseMagentFlag)
					BOX_VALUE_DURATION = (int)GameConstants.KItemBoosterEffectDuration;
				else if (haveUseWingFlag)
					BOX_VALUE_DURATION = (int)GameConstants.KItemBoosterEffectDuration;
				timer.AddTimer(TimerId.KChangeBoxValue, BOX_VALUE_DURATION);
				boosterEffectTick = -1;
				boxValueEffectTick = 0;
				CanUseFuelFlag = true;
			}
		}
		else if (status != CharacterStatus.Pause) {
			timer.RemoveTimer(TimerId.KChangeBoxValue);
			timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
			timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
			boosterEffectTick = -1;
			boxValueEffectTick = -1;
			matchInfo.UpdateItemProgress(-1, false);
		}
		if (status == CharacterStatus.SaveLife)
			platformerPlayerAnimation.ResetMovement();
		else if (status == CharacterStatus.FallCliff) {
			CanUseTimeFlag = true;
			Utils.PlaySfx("fallcliff", 1.0f);
			platformerPlayerAnimation.DidFallCliff();
		} else if (status == CharacterStatus.Win) {
			Utils.PlaySfx("winjoy", 1.0f);
			platformerPlayerAnimation.DidWin();
		} else if (status == CharacterStatus.AutoRunNoFallBoost) {
			Transform boosterBuff = transform.Find("chicken_booster");
			if (boosterBuff != null && !boosterBuff.active) boosterBuff.active = true;
		}
		// Animation only stops during Pause.
		platformerPlayerAnimation.StartStopAnimation(status != CharacterStatus.Pause);
	}

	/// <summary>
	/// Wing, blink and magnet are switched together; fuel and time have their own flags.
	/// </summary>
	void CtrlCanUseTool(bool enable)
	{
		CanUseWingFlag = enable;
		CanUseBlinkFlag = enable;
		CanUseMagentFlag = enable;
	}

	/// <summary>
	/// Puts back the three tuning values at most once each time haveUsedWingFlag is set.
	/// </summary>
	void SetUsedWing()
	{
		if (haveUsedWingFlag)
		{
			movement.maxFallSpeed = (int)float.Parse(maxFallSpeedText, CultureInfo.InvariantCulture);
			verticalSpeedDownOnGUI = float.Parse(verticalSpeedDownText, CultureInfo.InvariantCulture);
			targetSpeedAcc = float.Parse(targetSpeedAccText, CultureInfo.InvariantCulture);
			haveUsedWingFlag = false;
		}
	}

	/// <summary>
	/// Enabling clears the magnet and reloads the base tuning. It then fires an immediate jump of
	/// height 4: forceAllowJump and a fresh press time let ApplyJumping fire even in mid-air,
	/// unless the repeat cooldown blocks it.
	/// </summary>
	public virtual void SetShowWing(bool enable)
	{
		if (enable)
		{
			if (CanUseWingFlag)
			{
				SetShowMagent(false);
				haveUseBoxValue = false;
				LoadOnGUIValue();

				jump.enabled = true;
				jump.height = 4;
				jump.forceAllowJump = true;
				jump.lastButtonTime = Time.time;
				ApplyJumping();
				// Set before SetStatus so the ChangeBoxValue countdown picks the booster duration.
				haveUseWingFlag = true;

				SetStatus(CharacterStatus.ChangeBoxValue);
				UpdateEffect(fxWing, true);

				// Flight tuning applied after the launch jump: height 2, effectively unlimited
				// multi-jumps, extra height 1, and falling gravity cut to 5%.
				jump.height = 2;
				savedMaxMultipleJumpCount = jump.maxMultipleJumpCount;
				jump.maxMultipleJumpCount = 1000;
				jump.extraHeight = 1;
				verticalSpeedDownOnGUI = 0.05f;
			}
		}
		else
		{
			// Disabling only acts if the wing is running; the jump values come from the text
			// fields and the saved limit.
			if (haveUseWingFlag)
			{
				haveUseWingFlag = false;
				jump.height = float.Parse(jumpHeightText, CultureInfo.InvariantCulture);
				jump.extraHeight = float.Parse(jumpExtraHeightText, CultureInfo.InvariantCulture);
				jump.maxMultipleJumpCount = savedMaxMultipleJumpCount;
				verticalSpeedDownOnGUI = float.Parse(verticalSpeedDownText, CultureInfo.InvariantCulture);
				UpdateEffect(fxWing, false);
			}
		}
	}

	/// <summary>
	/// Only shows the effect and sets the flag; the move itself happens in Blink.
	/// </summary>
	public virtual void SetShowBlink()
	{
		if (CanUseBlinkFlag)
		{
			UpdateEffect(fxBlink, true);
			haveUseBlinkFlag = true;
		}
	}

	public virtual void Blink(Vector3 changePosition)
	{
		// Searches near the last grounded position plus the offset. A negative x means no point
		// was found and the fallback is used, and the character is placed 4 units above either
		// one. The Vector2 result converts to a position with z = 0.
		Vector2 renewPos = platformGenerator.FindSafeBlinkPoint(lastGroundedPosition + changePosition);
		if (renewPos.x >= 0)
		{
			transform.position = renewPos + new Vector2(0, 4);
		}
		else
		{
			transform.position = gameLogic.characterRenewPoint + new Vector2(0, 4);
		}
	}

	/// <summary>
	/// Fuel needs at least 0.5 s of a running boost or box value, and a boost takes priority.
	/// Elapsed time is wound back by KFuelDuration, clamped at 0, and the timers are re-added for
	/// the remaining time.
	/// </summary>
	public virtual void SetFuel()
	{
		if (CanUseFuelFlag)
		{
			if (boosterEffectTick >= 0.5)
			{
				haveUseFuelFlag = true;
				// For example, with a 10 s boost at 6 s and 3 s of fuel, the tick becomes 3, the
				// end timer is set 7 s ahead, and jump restore is set 7 s minus the warning lead
				// ahead.
				boosterEffectTick -= GameConstants.KFuelDuration;
				if (boosterEffectTick <= 0) boosterEffectTick = 0;
				timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
				timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
				timer.AddTimer(TimerId.KAutoRunNoFallBoost, GameConstants.KItemBoosterEffectDuration - boosterEffectTick);
				timer.AddTimer(TimerId.KAutoRunNoFallBoostRestoreJump,
					GameConstants.KItemBoosterEffectDuration -
					boosterEffectTick - GameConstants.KItemBoosterEffectGoneWarningAhead);
			}
			else if (boxValueEffectTick >= 0.5)
			{
				haveUseFuelFlag = true;
				boxValueEffectTick -= GameConstants.KFuelDuration;
				if (boxValueEffectTick <= 0) boxValueEffectTick = 0;
				timer.RemoveTimer(TimerId.KChangeBoxValue);
				int BOX_VALUE_DURATION = (int)GameConstants.KBoxValueDuration;
				if (haveUseMagentFlag) BOX_VALUE_DURATION = (int)GameConstants.KItemBoosterEffectDuration;
				if (haveUseWingFlag) BOX_VALUE_DURATION = (int)GameConstants.KItemBoosterEffectDuration;
				timer.AddTimer(TimerId.KChangeBoxValue, BOX_VALUE_DURATION - boxValueEffectTick);
			}
		}
	}

	/// <summary>
	/// Wing and magnet are mutually exclusive. haveUseMagentFlag is set before SetStatus so the
	/// countdown uses the booster duration.
	/// </summary>
	public virtual void SetShowMagent(bool enable)
	{
		if (enable)
		{
			if (CanUseMagentFlag)
			{
				SetShowWing(false);
				haveUseBoxValue = false;
				LoadOnGUIValue();//recover character's giftbox attribute
				haveUseMagentFlag = true;
				SetStatus(CharacterStatus.ChangeBoxValue);
				UpdateEffect(fxMagent, true);
			}
		}
		else if (haveUseMagentFlag)
		{
			UpdateEffect(fxMagent, false);
			haveUseMagentFlag = false;
		}
	}

	/// <summary>
	/// FallCliff grants one use. Pause stops Update and the timer. While haveUseTimeFlag is set,
	/// the pending KFallCliffDeath timeout skips OnDeath.
	/// </summary>
	public virtual void SetShowTime()
	{
		if (CanUseTimeFlag)
		{
			SetStatus(CharacterStatus.Pause);
			// Must run while CanUseTimeFlag is still true, because UpdateEffect only shows fxTime
			// when that flag is set.
			UpdateEffect(fxTime, true);
			haveUseTimeFlag = true;
			CanUseTimeFlag = false;
		}
	}

	public virtual void CtrlControl(bool enable)
	{
		canControl = enable;
	}

	public virtual void EnableSpeedControl(bool enable)
	{
		movement.speedModifierEnabled = enable;
	}

	public virtual void EnableDoubleJump(bool enable)
	{
		// Also resets the count, so the new limit applies from the next jump.
		jump.maxMultipleJumpCount = !enable ? 1 : 2;
		jump.multipleJumpCount = 0;
	}

	public virtual int GetDress()
	{
		return dress;
	}

	public virtual void ChangeDress(string key)
	{
		GameObject dressChickenHat = null;
		// Activates the child "chicken_<key>" that matches the key and deactivates the other dress
		// children, recording the matching index; if none matches, dress becomes KDressItemNone.
		for (int i = 0; i < (GameConstants.KDressKeys).Length; i++)
		{
			string dressKey = GameConstants.KDressKeys[i];
			Transform dressPart = transform.Find("chicken_" + dressKey);
			if (dressPart != null)
			{
				if (key == dressKey)
				{
					dressPart.gameObject.active = true;
					dressChickenHat = dressPart.gameObject;
					dress = i;
				}
				else dressPart.gameObject.active = false;
			}
		}
		if (dressChickenHat == null)
			dress = GameConstants.KDressItemNone;

		//change chicken skin
		String pfKey = "iphone";
		// Loads the skin from a Resources path built from the key; a missing material leaves the
		// body unchanged.
		Material bodyMaterial = Resources.Load("Chicken Dress/" + key + "/body" + " mtl") as Material;
		if (transform.Find("chicken_body") != null && bodyMaterial != null)
		{
			GameObject chickenBody = transform.Find("chicken_body").gameObject;
			chickenBody.renderer.material = bodyMaterial;
		}

		//change hat
		bool haveComb = true;
		if (dressChickenHat != null)
		{
			// The hat texture with a comb is tried first. Falling back to the "(no comb)" variant
			// hides the comb child below. When no hat matched, haveComb stays true.
			Texture2D hatTexture = Resources.Load("Chicken Dress/" + key + "/hat (" + pfKey + ")") as Texture2D;
			if (hatTexture == null)
			{
				hatTexture = Resources.Load("Chicken Dress/" + key + "/hat (" + pfKey + ")" + " (no comb)") as Texture2D;
				haveComb = false;
			}
			if (hatTexture != null)
			{
				dressChickenHat.renderer.material.mainTexture = hatTexture;
			}
		}

		//change comb
		if (transform.Find("chicken_comb") != null)
		{
			GameObject chickenComb = transform.Find("chicken_comb").gameObject;
			chickenComb.active = haveComb;
			chickenComb.renderer.material = bodyMaterial;
		}
	}

	/// <summary>
	/// KFallCliffDeath kills the character unless the time tool was used, then clears item state
	/// either way. KAutoRunNoFallBoost ends the boost and disables fuel.
	/// </summary>
	public virtual void OnTimer(TimerId id)
	{
		if (id == TimerId.KFallCliffDeath)
		{
			if (!haveUseTimeFlag)
			{
				RestoreFromBoost(false);
				timer.RemoveTimer(TimerId.KChangeBoxValue);
				OnDeath();
			}
			saveMeCtrl.DisableShow();
			haveUseTimeFlag = false;
			CanUseTimeFlag = false;
			CanUseFuelFlag = false;
			haveUseFuelFlag = false;

			SetShowMagent(false);
			SetShowWing(false);
			haveUseBoxValue = false;
		}
		else if (id == TimerId.KAutoRunNoFallBoost)
		{
			RestoreFromBoost(false);
			CanUseFuelFlag = false;
			haveUseFuelFlag = false;
		}
		else if (id == TimerId.KAutoRunNoFallBoostRestoreJump)
			UpdateJoystick(movement.speedModifierEnabled, !(status == CharacterStatus.AutoRunNoJump));
		else if (id == TimerId.KChangeBoxValue)
		{
			// Expiry of a box value turns off magnet and wing, hides the progress bar and reloads
			// the base tuning, which undoes any height or speed multiplier.
			CanUseFuelFlag = false;
			haveUseFuelFlag = false;

			SetShowMagent(false);
			SetShowWing(false);
			haveUseBoxValue = false;
			timer.RemoveTimer(TimerId.KChangeBoxValue);
			matchInfo.UpdateItemProgress(-1, false);
			LoadOnGUIValue();//recover character's giftbox attribute
		}
	}

	void UpdateSmoothedMovementDirection() {
		// AutoRun forces h to 1 through GetInputAxisH, and losing control forces it to 0.
		float h = GetInputAxisH();
		if (!canControl)
			h = 0;
		movement.isMoving = Mathf.Abs(h) > 0.1f;
		if (movement.isMoving)
			movement.direction = new Vector3(h, 0, 0);
		if (controller.isGrounded) {
			float originSpeedModifier = movement.speedModifier;
			float targetSpeedModifier = 1.0f;
			if (IsSpeedUpButtonHold()) targetSpeedModifier = movement.speedModifierRange.y;
			// Eases toward the target at a rate of 10 times deltaTime and snaps once within 0.001.
			// Animation speed is only refreshed when the value actually changed.
			movement.speedModifier = Mathf.Lerp(movement.speedModifier, targetSpeedModifier, Time.deltaTime * 10);
			if (Mathf.Abs(movement.speedModifier - targetSpeedModifier) < 0.001f)
				movement.speedModifier = targetSpeedModifier;
			if (movement.speedModifier != originSpeedModifier) UpdateMoveSpeed(movement.speedModifier);
			float targetSpeedAlpha = movement.speedSmoothing * Time.deltaTime;
			float targetSpeedRun = Mathf.Min(Mathf.Abs(h), 1);
			// IsRunButtonHold is always true, so with control the target speed is |h| times
			// targetSpeedAcc (1 × 15 = 15); without control h is 0 and the target is 0.
			if (IsRunButtonHold() &&
			    canControl)
				targetSpeedRun *= targetSpeedAcc;
			else targetSpeedRun *= 5;
			movement.speed = Mathf.Lerp(movement.speed, targetSpeedRun, targetSpeedAlpha);
			movement.hangTime = 0;
			CanUseRocketFlag = true;
		} else {
			// In the air, hang time accumulates and input only adds drift of Sign(h) times
			// inAirControlAcceleration per second.
			movement.hangTime += Time.deltaTime;
			if (movement.isMoving)
				movement.inAirVelocity += new Vector3(Mathf.Sign(h), 0, 0) * Time.deltaTime *
				                          movement.inAirControlAcceleration;
			CanUseRocketFlag = false;
		}
	}

	void ApplyJumping() {
		// repeatTime is a cooldown after each jump, regardless of the buffered press.
		if (jump.lastTime + jump.repeatTime > Time.time) return;
		// A jump is allowed when grounded, forced, boosting, or while multi-jumps remain; landing
		// in Update resets the count.
		if (controller.isGrounded || jump.forceAllowJump || status == CharacterStatus.AutoRunNoFallBoost ||
		    jump.multipleJumpCount < jump.maxMultipleJumpCount) {
			if (jump.enabled && Time.time < jump.lastButtonTime + jump.timeout) {
				if (jump.forceAllowJump) jump.forceAllowJump = false;
				// Jumping during a boost ends it with abort true, so it does not also grant a
				// forced jump.
				if (status == CharacterStatus.AutoRunNoFallBoost)
					RestoreFromBoost(true);
				jump.multipleJumpCount++;
				movement.verticalSpeed = CalculateJumpVerticalSpeed(jump.height);
				movement.inAirVelocity = lastPlatformVelocity;
				platformerPlayerAnimation.DidJump();
				DidJump();
				if(curDifficulty==1) ShowBubble(true);
			}
		}
	}

	void ApplyGravity() {
		bool tempIsJumpButtonHold = IsJumpButtonHold();
		if (!canControl)
			tempIsJumpButtonHold = false;
		// Apex is reached the first frame vertical speed stops being positive.
		if (jump.jumping && !jump.reachedApex && movement.verticalSpeed <= 0.0f) {
			jump.reachedApex = true;
		}
		// While rising with jump held, below start height plus extraHeight and not touching the
		// ceiling, gravity is skipped entirely, so the character climbs at constant speed.
		// Starting at y 0 with extraHeight 4.1, the climb continues until y reaches 4.1.
		if (jump.jumping && movement.verticalSpeed > 0.0f && tempIsJumpButtonHold &&
		    transform.position.y < jump.lastStartHeight + jump.extraHeight && !IsTouchingCeiling()) return;
		// Full gravity is applied even when grounded, keeping the controller pressed onto the
		// ground. Rising and falling use the Up and Down multipliers, and the result is clamped at
		// -maxFallSpeed, for example -10.
		if (controller.isGrounded)
			movement.verticalSpeed -= movement.gravity * Time.deltaTime;
		else if (movement.verticalSpeed >= 0.0f)
			movement.verticalSpeed -= movement.gravity * verticalSpeedUpOnGUI * Time.deltaTime;
		else
		{
			if(curDifficulty==1 && getHighesetFlag) ShowBubble(false);
			movement.verticalSpeed -= movement.gravity * verticalSpeedDownOnGUI * Time.deltaTime;
		}
		movement.verticalSpeed = Mathf.Max(movement.verticalSpeed, -movement.maxFallSpeed);
	}

	public virtual void ShowBubble(bool show) {
		// The flag and the fxInAir renderer are switched together.
		getHighesetFlag = show;
		fxInAir.renderer.enabled = show;
	}

	float CalculateJumpVerticalSpeed(float targetJumpHeight) {
		// v = sqrt(2hg) is the launch speed that peaks at height h under gravity g. Rising gravity
		// here is scaled by verticalSpeedUpOnGUI, so with h 1 and a factor of 0.6 the peak is
		// about 1.67.
		return Mathf.Sqrt(2 * targetJumpHeight * movement.gravity);
	}

	public virtual void DidJump() {
		jump.jumping = true;
		jump.reachedApex = false;
		jump.lastTime = Time.time;
		jump.lastStartHeight = transform.position.y;
		// Setting the press time far in the past consumes the buffered press, so one press gives
		// one jump.
		jump.lastButtonTime = -10;
		// The second and later jumps of a chain spawn the power-jump effect, offset one unit ahead
		// when speed is at least 1.
		if (jump.multipleJumpCount > 1)
			Instantiate(fxPowerJumpPrefab,
				transform.position + (movement.speed < 1 ? new Vector3(0, 0.5f, 0) : new Vector3(1, 0.5f, 0)),
				Quaternion.identity);
		else
			Instantiate(fxJumpPrefab,
				transform.position + (movement.speed < 1 ? new Vector3(0, 0.5f, 0) : new Vector3(1, 0.5f, 0)),
				Quaternion.identity);
		Utils.PlaySfx("jump", 0.5f);
	}

	public virtual void Reset() {
		// Unity calls Reset when the component is added or reset in the editor, so the object is
		// tagged Player.
		gameObject.tag = "Player";
	}

	float GetInputAxisH() {
		return (status & CharacterStatus.AutoRun) != CharacterStatus.AutoRun? Input.GetAxisRaw("Horizontal"): 1.0f;
	}

	public virtual bool IsJumpButtonPressed() {
		// A keyboard press only counts while the jump joystick is enabled; otherwise the touch
		// flag decides. The speed-up methods apply the same rule to LeftShift.
		return Input.GetButtonDown("Jump") ? joystickJumpEnabled : touchJumpBegin;
	}

	public virtual bool IsJumpButtonHold() {
		return Input.GetButton("Jump") ? joystickJumpEnabled : touchJump;
	}

	public virtual bool IsRunButtonHold() {
		return true;
	}

	public virtual bool IsSpeedUpButtonPressed() {
		return Input.GetKeyDown(KeyCode.LeftShift) ? joystickSpeedEnabled : touchSpeedBegin;
	}

	public virtual bool IsSpeedUpButtonHold() {
		return Input.GetKey(KeyCode.LeftShift) ? joystickSpeedEnabled : touchSpeed;
	}

	public virtual void UpdateMoveSpeed(float factor) {
		platformerPlayerAnimation.SetWalkAnimSpeedFactor(factor);
		platformerPlayerAnimation.SetRunAnimSpeedFactor(factor);
	}

	void UpdateTouchStatus() {
		// Last frame's state is captured before clearing, so the edge check below can tell a new
		// touch from a held one.
		bool lastTouchSpeed = touchSpeedBegin || touchSpeed;
		bool lastTouchJump = touchJumpBegin || touchJump;
		if (touchSpeedBegin)
			touchSpeedBegin = false;
		if (touchJumpBegin)
			touchJumpBegin = false;
		touchSpeed = touchJump = false;
		Rect[] handlerRect = new Rect[1];
		foreach (Touch touch in Input.touches)
		{
			Vector2 pos = touch.position;
			// Touch positions have a bottom-left origin, while GUI rects have a top-left origin,
			// so y is flipped before hit testing.
			pos.y = Screen.height - pos.y;
			if (joystickSpeed != null)
			{
				if (joystickSpeed.IsVisible() && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
				{
					handlerRect[0] = joystickSpeed.GetHitRect();
					if (Utils.HitTest(pos, handlerRect) >= 0)
						touchSpeed = true;
				}
			} else if (joystickSpeedEnabled && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
			{
				// Without a texture, the speed zone is the left 48% of the screen between 20% and
				// 80% of its height; the jump zone is the right 48% from 20% down to the bottom.
				handlerRect[0] = new Rect(0, Screen.height * 0.2f, Screen.width * 0.48f, Screen.height * 0.6f);
				//hit joystickSpeed
				if (Utils.HitTest(pos, handlerRect) >= 0)
					touchSpeed = true;
			}
			if (joystickJump != null)
			{
				if (joystickJump.IsVisible() && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
				{
					handlerRect[0] = joystickJump.GetHitRect();
					if (Utils.HitTest(pos, handlerRect) >= 0)
						touchJump = true;
				}
			} else if (joystickJumpEnabled && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
			{
				handlerRect[0] = new Rect(Screen.width * 0.52f, Screen.height * 0.2f, Screen.width * 0.48f,
					Screen.height * 0.8f);
				//hit joystickJump
				if (Utils.HitTest(pos, handlerRect) >= 0)
					touchJump = true;
			}
		}
		// Begin fires only on the frame a touch first lands. The button alpha is 0.5 while held
		// and 0.2 otherwise.
		if (touchSpeed)
		{
			if (!lastTouchSpeed)
			{
				touchSpeedBegin = true;
				if (joystickSpeed != null)
					joystickSpeed.Click();
			}
			if (joystickSpeed != null)
				joystickSpeed.SetAlpha(0.5f);
		} else
		{
			touchSpeedBegin = false;
			if (joystickSpeed != null)
				joystickSpeed.SetAlpha(0.2f);
		}
		if (touchJump)
		{
			if (!lastTouchJump)
			{
				touchJumpBegin = true;
				if (joystickJump != null)
					joystickJump.Click();
			}
			if (joystickJump != null)
				joystickJump.SetAlpha(0.5f);
		} else
		{
			touchJumpBegin = false;
			if (joystickJump != null)
				joystickJump.SetAlpha(0.2f);
		}
	}

	/// <summary>
	/// The enabled flags also gate keyboard input in the button checks, not only visibility.
	/// </summary>
	void UpdateJoystick(bool showSpeed, bool showJump) {
		joystickSpeedEnabled = showSpeed;
		if (joystickSpeed != null)
			joystickSpeed.SetVisible(showSpeed);
		joystickJumpEnabled = showJump;
		if (joystickJump != null)
			joystickJump.SetVisible(showJump);
	}

	void UpdateCameraAttributes(Vector3 speed) {
		if (cameraTargetAttributes != null) {
			bool fullscreenChase = false;
			float distanceModifier = 1.0f;
			if (status != CharacterStatus.Win) {
				// Distance grows with |vx|: from 1 to 1.2 over 0 to 5, then toward 2.0 over 5 to
				// 15, clamped by Lerp. At vx 10 it is 1.6, and a boost fixes it at 1.3.
				float valSpeed = Mathf.Abs(speed.x);
				if (status == CharacterStatus.AutoRunNoFallBoost)
					distanceModifier = !fullscreenChase ? 1.3f : 1.8f;
				else {
					float t1 = !fullscreenChase ? 1.2f : 1.5f;
					float t2 = !fullscreenChase ? 2.0f : 2.5f;
					if (valSpeed <= 5)
						distanceModifier = Mathf.Lerp(1, t1, valSpeed / 5);
					else
						distanceModifier = Mathf.Lerp(t1, t2, (valSpeed - 5) / 10);
				}
			}
			cameraTargetAttributes.distanceModifier = distanceModifier;
			// Normally 2. During FallCliff it rises from 0 to 12 over 1.5 s, so at 0.75 s it is 6.
			cameraTargetAttributes.heightOffset = status != CharacterStatus.FallCliff
				? 2
				: Mathf.Lerp(0, 12, fallCliffAnimTick / 1.5f);
		}
	}

	void UpdateActivePlatformMovement() {
		float h = GetInputAxisH();
		// The position is recorded before moving, so Update's delta equals exactly this frame's
		// push of 5 units per second.
		activePlatformLastPosition = activePlatform.position;
		activePlatform.position += new Vector3(h, 0, 0) * 5 * Time.deltaTime;
	}

	void ClearSafeLifeStatus() {
		// Clears the countdown only once per revival, guarded by saveLifeFlag.
		if (saveLifeFlag) {
			saveLifeFlag = false;
			matchInfo.ClearReadyCountDown();
		}
	}

	void UpdateEffect(GameObject go, bool show) {
		ParticleEmitter emitter = null;
		// A null target applies to all continuous effects. The item effects (time, blink, magnet,
		// wing) only change when named explicitly, and the time effect only while CanUseTimeFlag
		// is set.
		if (go == null || go == fxTrail)
			fxTrail.active = show;
		if (go == null || go == fxInAir) {
			emitter = fxInAir.particleEmitter;
			emitter.emit = show;
		}
		if (go == null || go == fxPlatformDust) {
			emitter = fxPlatformDust.particleEmitter;
			emitter.emit = show;
		}
		if (go == null || go == fxSpeedLine) {
			emitter = fxSpeedLine.particleEmitter;
			emitter.emit = show;
		}
		if (go == null || go == fxPowerUp) {
			emitter = fxPowerUp.particleEmitter;
			emitter.emit = show;
		}
		if (go == null || go == fxPowerUpStart) {
			emitter = fxPowerUpStart.particleEmitter;
			emitter.emit = show;
			emitter = fxPowerUpStart.transform.Find("Sub").particleEmitter;
			emitter.emit = show;
		}
		if (go == null || go == fxBooster) {
			emitter = fxBooster.particleEmitter;
			emitter.emit = show;
		}
		if (go == fxTime && (CanUseTimeFlag) && fxTime.transform != null) {
			fxTime.transform.FindChild("Time").active = show;
			fxTime.transform.active = show;
		}
		if (go == fxBlink && fxBlink.transform != null) {
			fxBlink.transform.FindChild("Blink").active = show;
			fxBlink.transform.active = show;
		}
		if (go == fxMagent && fxMagent.transform != null) {
			fxMagent.transform.FindChild("Magent").active = show;
			fxMagent.transform.active = show;
		}
		if (go == fxWing && fxWing != null) {
			fxWing.transform.FindChild("Line01").active = show;
			fxWing.transform.FindChild("Line02").active = show;
			fxWing.transform.active = show;
		}
		if (go == null && !show) {
			Transform boosterBuff = transform.Find("chicken_booster");
			if (boosterBuff != null && boosterBuff.active) boosterBuff.active = false;
		}
	}

	void RestoreFromBoost(bool abort) {
		timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
		timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
		// AutoRun goes through the non-restoring path of SetStatus, which clears item timers and
		// ticks. Unless the boost was aborted by a jump, forceAllowJump then grants one free jump.
		statusLast = CharacterStatus.Normal;
		statusNext = CharacterStatus.AutoRun;
		SetStatus(statusNext);
		Transform boosterBuff = transform.Find("chicken_booster");
		if (boosterBuff != null && boosterBuff.active) boosterBuff.active = false;
		jump.forceAllowJump = !abort;
		platformGenerator.EnableConnectingPlatforms(false);
		matchInfo.UpdateItemProgress(-1, false);
	}
}
