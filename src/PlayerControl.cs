/*
 * Drives the player's boat each physics step: ActionInput gates mouse, key and gamepad input, held
 * input steers by adding to `direction` and spins the boat while airborne, and a flip is counted
 * each time the nose points up and then at least 30° down. Landing turns the flip count into a
 * timed perfectBoost. Crash either starts the unsinkable flip-over coroutine or records stats and
 * ends the run, and ResetPlayer fades out and runs ResetSequence to put the boat back on the
 * track. Engine volume and pitch ramp in small helpers and are applied at the end of FixedUpdate,
 * and coin pickups are batched by AddCoins and flushed by Update.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;




public class PlayerControl : Pawn
{
	/// <summary>
	/// Copied into normalSpeed by StartMoving.
	/// </summary>
	public static float playerStartingSpeed = 3f;
	/// <summary>
	/// Static, and overwritten from the boost level on every StartMoving; it scales perfectBoost in
	/// Landing.
	/// </summary>
	public static float boostMultiplier     = 5f;

	[Header("Player")]
	public GameSound midAirSource;

	public AnimationCurve pullbackCurve;

	/// <summary>
	/// Set each physics step to 0.1 plus 1% of the vertical speed, with that extra capped at 0.4,
	/// so it stays between 0.1 and 0.5.
	/// </summary>
	float midAirVolume;

	[HideInInspector]
	public bool mysteryBoxCollected = false;

	/// <summary>
	/// Tells the touch-tracking block whether oldTouchPos has already been seeded; it is cleared
	/// when input stops and when focus changes.
	/// </summary>
	bool    touching;

	Vector2 oldTouchPos;
	Vector2 touchPos;
	/// <summary>
	/// Mouse movement since the last step, scaled by aspect ratio and step length; it drives
	/// steering while the button is held.
	/// </summary>
	Vector2 touchDelta;

	/// <summary>
	/// While true, FixedUpdate eases direction back toward zero.
	/// </summary>
	bool autoAlignDirection = false;

	/// <summary>
	/// LeanTween id of the delayed call that clears perfectBoost, kept so Jump and a new boost can
	/// cancel it.
	/// </summary>
	int boostID = 0;

	/// <summary>
	/// Counts time spent holding input while barely moving forward; past 2.5 s the boat is reset 15
	/// units back.
	/// </summary>
	float stuckTimer;
	float savedTimeScale; 

	internal GameSound engineGameSound;

	/// <summary>
	/// Raised and lowered by PlayEngineSound and StopEngineSound, then applied to the engine sound
	/// at the end of FixedUpdate.
	/// </summary>
	internal float engineVolume;
	internal float enginePitch;

	/// <summary>
	/// Counts down from 0.3 s after each coin; when it runs out, Update flushes coinStreak.
	/// </summary>
	internal float coinStreakTimer = 0f;
	internal double coinStreak;

	internal int totalFlipCount = 0;
	/// <summary>
	/// Consecutive perfect landings; an imperfect landing sets it back to 0.
	/// </summary>
	internal int perfectCount = 0;

	/// <summary>
	/// True while FlippingOverSequence runs; it blocks flip torque, acceleration, the take-off
	/// impulse and starting a second sequence.
	/// </summary>
	bool flippingOver;
	/// <summary>
	/// Armed when the nose points upward in the air; the next time the nose points down past -0.5,
	/// one flip is counted and it is disarmed.
	/// </summary>
	internal bool completingFlip;

	/// <summary>
	/// Cached from the rigidbody in Awake so Start and ResetSequence can restore the same limit.
	/// </summary>
	float maxAngularVelocity;

	public enum RollDirection
	{
		None,
		Left,
		Right
	}

	/// <summary>
	/// Caches the engine sound and the angular velocity limit, then registers this instance as
	/// The.playerControl for other scripts.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		engineGameSound = GetComponent<GameSound>();
		maxAngularVelocity = rb.maxAngularVelocity;

		The.playerControl = this;
	}

	public override void Start ()
	{
		base.Start ();

		maxJumpSpeed = 60f;
		// Scales angular drag by 0.6 plus 0.4 times the speed multiplier; for example, a
		// multiplier of 0.5 gives 0.8 times the drag, and a multiplier of 1 leaves it unchanged.
		rb.angularDrag = rb.angularDrag * (0.6f + Var.GetSpeedMultiplier(Var.speedLevel) * 0.4f);

		// IMPORTANT : Select the correct skin so its all initialized well
		foreach(ShipSkin sk in The.gameLogic.shipSkins)
		{
			// A temporary ship selection wins whenever it is set; the saved ship is used only when
			// there is none. If the temporary name matches no skin, this loop sets no skin.
			if(Var.tempSelectedShip == sk.name)
			{
				SetSkin(sk);
				break;
			}
			else if(sk.name == Var.selectedShipName && Var.tempSelectedShip == null)
			{
				SetSkin(sk);
				break;
			}
		}

		// Restores the cached limit after the skin has been applied.
		rb.maxAngularVelocity = maxAngularVelocity;

		var main = perfectParticles.main;
		// Perfect-landing particles simulate in the camera's space.
		main.customSimulationSpace = The.gameCamera.transform;


    }

    #region FIXED UPDATE
    public override void FixedUpdate()
    {
        
        
        base.FixedUpdate();

        if(midAirSource.source != null)
        {
            // The mid-air loop is enabled only while airborne and before any game-over state.
            midAirSource.source.enabled = inAir && The.gameLogic.gameState != GameState.GameOver && The.gameLogic.gameState != GameState.GameOverCoinsCollected;
            midAirVolume = 0.1f + Mathf.Clamp((Mathf.Abs(rb.velocity.y)) * 0.01f, 0f, 0.4f);
        }

        if(midAirSource.source != null && midAirSource.source.enabled)
            midAirSource.volume = midAirVolume * Time.timeScale;

        switch (The.gameLogic.gameState)
        {
            case GameState.MainMenu:
                break;

            case GameState.Gameplay:

                if(ActionInput())
                {
                    // The boat counts as stuck when its forward speed is under 0.5 or the body is
                    // asleep. For example, holding input for more than 2.5 s at z = 100 resets it
                    // to z = 85.
                    if(Mathf.Abs(rb.velocity.z) < 0.5f || rb.IsSleeping())
                    {
                        stuckTimer += Time.fixedDeltaTime;

                        if(stuckTimer > 2.5f)
                        {
                            stuckTimer = 0f;

                            ResetPlayer(transform.position.z - 15f);
                        }
                    }
                    else
                    {
                        stuckTimer = 0f;
                    }


                    if (!inAir)
                    {
                        PlayEngineSound();
                    }

                    touchPos = Input.mousePosition;

                    if(!Input.GetMouseButton(0))
                    {
                        touching = true;
                    }

                    // On the first held step, oldTouchPos is seeded from the current position, so
                    // the first delta is zero.
                    if(!touching)
                    {
                        oldTouchPos = touchPos;
                        touching    = true;
                    }

                    // Skipped while paused, where a zero step would make every delta zero.
                    if(touching && Time.fixedDeltaTime > 0f && Time.timeScale > 0f)
                    {                  
                        accelerating = true;

                        if(inAir)
                        {
                            autoAlignDirection = true;

                            if(canFlip && !flippingOver)
                            {
                                // Spin torque grows with speed: 0 at normalSpeed and -75 at
                                // fastSpeed, with Lerp clamping outside that range. For example,
                                // with normal 3, fast 13 and speed 8, it is -37.5, which times a
                                // 0.02 s step gives -0.75 per step.
                                float flipVelocity = -Mathf.Lerp(0, 75f, (speed - normalSpeed) / (fastSpeed - normalSpeed));

                                foreach (BoatPower p in currentSkin.powers)
                                {
                                    if(p.type == BoatPower.Type.SpinSpeed)
                                    {
                                        // Each SpinSpeed power modifies the value in turn, so
                                        // several such powers stack in list order.
                                        flipVelocity = p.ModifyValue(flipVelocity);
                                    }
                                }

                                rb.AddTorque(new Vector3(Time.fixedDeltaTime * flipVelocity, 0f, 0f));
                            }
                        }
                        else
                        {
                            if(Input.GetMouseButton(0))
                            {
                                // While on the ground, a held button keeps the current heading,
                                // and releasing it lets the heading straighten.
                                autoAlignDirection = false;
                            }
                            else
                            {
                                autoAlignDirection = true;
                            }
                        }

                        if(Input.GetMouseButton(0))
                        {
                            float ratio = (float)Screen.width / Screen.height;

                            // The delta is multiplied by the step length here and again below with
                            // the sensitivity, so steering depends on the square of
                            // fixedDeltaTime.
                            touchDelta = (touchPos - oldTouchPos) * ratio * Time.fixedDeltaTime;

                            if(inAir)
                                direction += touchDelta.x * Time.fixedDeltaTime * Var.airControlSensitivity;
                            else
                                direction += touchDelta.x * Time.fixedDeltaTime * Var.controlSensitivity;


                            oldTouchPos = touchPos;
                        }
                        else
                        {
                            float horzKeyDir = Input.GetAxis("Horizontal");

                            // Keyboard or stick steering adds up to 256 to direction per second at
                            // full axis.
                            direction += horzKeyDir * 256f * Time.fixedDeltaTime;
                        }
                    }
                }
                else
                {
                    // Released input lets the stuck timer drain instead of resetting it at once.
                    if(stuckTimer > 0f)
                        stuckTimer -= Time.fixedDeltaTime;

                    StopEngineSound();

                    touching     = false;
                    accelerating = false;

                    autoAlignDirection = true;
                }

                // A flip-over overrides any held input.
                if (flippingOver)
                {
                    accelerating = false;
                }

                if(canFlip && inAir)
                {
                    // The nose is at least 30° below horizontal after having pointed upward, so
                    // one full rotation is counted.
                    if(transform.forward.y <= -0.5f && completingFlip)
                    {
                        flipCount++;
                        
                        Var.flipCount++;
						Var.totalFlips++;

                        totalFlipCount++;

                        // Coins per flip times the earnings multiplier, truncated to an int.
                        int flipScoreEarned = (int)(Var.coinsPerFlip * Var.GetEarningsMultiplier(Var.earningLevel));

                        Var.score   += flipScoreEarned;
                        Var.coinsFromFlips += flipScoreEarned;
                        Var.coinsFromFlipsTotal += flipScoreEarned;

                        if(The.gameLogic.gameState == GameState.Gameplay)
                        {
                            // The popup shows the running total for this jump; for example, a
                            // third flip worth 10 coins shows 30.
                            The.guiControl.ShowFollowPopup(GuiControl.FollowMessage.FlipCount, flipCount * flipScoreEarned);
                            // The sound index follows the flip count but is clamped to the last
                            // clip.
                            Audio.PlayClip(The.sound.flips[Mathf.Min(flipCount, The.sound.flips.Length - 1)], 1f);
                        }
                        completingFlip   = false;
                    }

                    // Re-arms counting once the nose points upward again; tutorial players with
                    // more than two failed jumps who are still holding input get the jump
                    // tutorial.
                    if(transform.forward.y > 0f && !completingFlip)
                    {
                        completingFlip = true;

                        if(!Var.tutorialCompleted)
                        {
                            if(The.tutorial.jumpsFailed > 2 && ActionInput())
                            {
                                The.tutorial.EnableJumpTutorial();
                            }
                        }
						    
                    }
                }

                // Distance counts 10-unit blocks of z and advances by at most one block per step.
                // For example, at distance 2, z = 25 gives 2.5, so distance becomes 3 and the GUI
                // gets 30.
                if(transform.position.z / 10f > distance)
                {
                    distance++;

                    Var.totalDistance += 10;

                    The.guiControl.AddDistance(distance * 10);
                }

                if(inAir)
                    StopEngineSound();


                DetectCeiling();

                // Boat power specifics
                foreach (BoatPower power in currentSkin.powers)
                {
                    switch(power.type)
                    {
                        case BoatPower.Type.CoinMagnet:
                            // For the magnet power, value is a pickup radius; coins already being
                            // collected and destroyed entries are skipped.
                            foreach (CoinItem coin in The.gameLogic.generatedCoins)
                            {
                                if(coin == null || coin.distanceCollecting)
                                    continue;

                                if(Vector3.Distance(transform.position, coin.transform.position) < power.value)
                                {
                                    coin.DistanceCollect();
                                }
                            }
                            break;

                        default:
                            break;
                    }

                }

                break;
            
            case GameState.GameOver:
                accelerating = false;
                autoAlignDirection = true;

                if(!inAir)
                {
                    if(transform.position.z > The.generateTrack.finishPosition)
                    {
                        // Once grounded beyond the finish position, the boat is levelled by about
                        // 20% per step at a 0.02 s step.
                        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.fixedDeltaTime * 10f);
                    }
                    
                }

                break;

            case GameState.GameOverCoinsCollected:
                // Just before a level completed message
                accelerating = false;
                autoAlignDirection = true;
                StopEngineSound();
                break;

        }

        #region Auto Alignment
        if(!crashed && autoAlignDirection)
            direction -= direction * 3f * Time.fixedDeltaTime;
        #endregion

        #region Engine / Motor
        if(crashed || The.gameLogic.gameState == GameState.GameOver || The.gameLogic.gameState == GameState.GameOverCoinsCollected)
        {
            bool shouldStopEngine = true;

            // On a completed level, the engine keeps running until the boat is 20 units past the
            // finish line.
            if(The.gameLogic.gameOverType == GameOverType.CompleteLevel || The.gameLogic.gameOverType == GameOverType.CompleteLevelFirstTime)
            {
                if(The.finishline)
                {
                    if(transform.position.z < The.finishline.transform.position.z + 20f)
                    {
                        shouldStopEngine = false;
                    }
                }
            }

            if(shouldStopEngine)
            {
                StopEngineSound();

                // Non-generic crashes bleed speed toward 0 and damp velocity by 2 per second; a
                // generic crash keeps its momentum.
                if(crashType != CrashType.Generic)
                {
                    speed = Mathf.MoveTowards(speed, 0, Time.fixedDeltaTime * Pawn.acceleration);
                    rb.velocity -= rb.velocity * Time.fixedDeltaTime * 2f;
                }
            }
        }

        // Applied every step, whichever state branch ran, so the ramps above are heard at once.
        engineGameSound.volume       = engineVolume * Time.timeScale;
        engineGameSound.source.pitch = enginePitch * Time.timeScale;
        #endregion

        // End of FixedUpdate
    }
    #endregion

    /// <summary>
    /// Runs as a coroutine and waits one frame, then clears touch tracking and centres the
    /// reference point at the bottom of the screen, so the first touch after regaining focus
    /// doesn't produce a large steering jump.
    /// </summary>
    IEnumerator OnApplicationFocus(bool hasFocus) 
    {
        yield return null;

        touching     = false;
        oldTouchPos  = new Vector2(Screen.width * 0.5f, 0f);
        touchPos     = oldTouchPos;
        touchDelta   = Vector2.zero;
        direction    = 0f;

    }

    /// <summary>
    /// Ignored while a reset is already running or outside gameplay; it blocks movement, starts the
    /// fade triggers and leaves the rest to ResetSequence.
    /// </summary>
    public override void ResetPlayer(float posZ = 0f)
    {
        if(reviving || The.gameLogic.gameState != GameState.Gameplay)
            return;

        reviving = true;
        canMove = false;

        The.guiControl.fadeAnimator.SetTrigger("FadeToBlack");
        The.guiControl.fadeAnimator.SetTrigger("FadeToGame");

        StartCoroutine(ResetSequence(posZ));
    }

    IEnumerator ResetSequence(float posZ = 0f)
    {
        // Waits briefly so the fade can cover the teleport.
        yield return new WaitForSeconds(0.2f);

        if(sinkingParticles)
            sinkingParticles.Stop();

        crashed     = false;
        crashType   = CrashType.None;
        // Both flags are forced so the reset starts as a drop from the spawn height.
        inAir       = true; // disables ground detection
        grounded    = false; // disables ground detection
        canMove     = false;

        direction       = 0f;
        flipCount       = 0;
        preCrashFlipCount = 0;

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.drag = 0f;
        rb.angularDrag = 2f;
        rb.maxAngularVelocity = maxAngularVelocity;

        #region Skin Reset

        // Leaves only pitch free, which the flip logic relies on.
        rb.constraints = RigidbodyConstraints.FreezeRotationY
                         | RigidbodyConstraints.FreezeRotationZ;

        transform.rotation = Quaternion.identity;
        transform.position = new Vector3(0, 5f, posZ);
        capsuleCollider.enabled = true;

        // Skins with a separate collider holder have it switched off, and the centre of mass and
        // inertia are recomputed from the remaining colliders.
        if(currentSkin.colliderHolder != null)
        {
            currentSkin.colliderHolder.SetActive(false);

            rb.ResetCenterOfMass();
            rb.ResetInertiaTensor();
        }

        #endregion

        #region Ignore Collisions

        Collider[] colliders = transform.GetComponentsInChildren<Collider>();

        foreach(TrackScript piece in The.generateTrack.waterPieces)
        {
            foreach(Collider col in colliders)
            {
                // Re-enables collisions between every child collider and every water piece's mesh
                // collider.
                Physics.IgnoreCollision(piece.meshCollider, col, false);
            }
        }

        #endregion

        #region Tutorial Specifics
        The.gameCamera.ResetCamPosition();

        if(!Var.tutorialCompleted)
        {
            The.tutorial.ShowHoldHand();

            if(The.tutorial.jumpsFailed > 2)
                The.tutorial.ShowTutorialText();
        }
        #endregion

        // reviving stays true until here, so any ResetPlayer call during the whole sequence is
        // ignored.
        yield return new WaitForSeconds(0.5f);
        reviving = false;
        canMove = true;
    }

    /// <summary>
    /// Used instead of sinking when the boat is unsinkable. The first loop sinks it over about 0.67
    /// s, clearing upward velocity, levelling the rotation and lowering the graphics 2 units. The
    /// second loop pops it out with 14 upward and half its old forward speed, rolling the contents
    /// until it lands while falling. The last loop eases the roll back to 0 over about 0.33 s.
    /// </summary>
    IEnumerator FlippingOverSequence()
    {
        float t         = 0f;
        Quaternion origRotation = transform.rotation;

        float oldSpeed = rb.velocity.z;

        canBob = false;

        RollDirection rollDir = RollDirection.None;


        
        GameEffect splash = Instantiate(bigSplashPrefab, new Vector3(transform.position.x, groundHeight, transform.position.z), Quaternion.Euler(0f, direction, 0f));
        splash.transform.SetParent(transform);
        splash.SetParticleColor(The.generateTrack.particleGradient);
		

		// Chances: above 0.65 rolls left (35%), 0.35 to 0.65 rolls right (30%), otherwise no roll
		// (35%).
		float rand = Random.value;

		if (rand > 0.65f)
			rollDir = RollDirection.Left;
		else
		if (rand > 0.35f)
			rollDir = RollDirection.Right;

		

        while(t < 1f)
        {
            // Uses the frame deltaTime because the coroutine resumes once per frame.
            t += Time.deltaTime * 1.5f;

            // always remove upwards velocity
            Vector3 newVel = rb.velocity;

            if(newVel.y > 0)
                newVel.y = 0;

            rb.velocity = newVel;

            transform.rotation = Quaternion.Lerp(origRotation, Quaternion.identity, t);
            graphicsHolder.position = Vector3.Lerp(transform.position, transform.position + new Vector3(0f, -2f, 0f), t);

            yield return null;
        }

        bool jumpingOut = true;

		rb.MovePosition (rb.position + new Vector3(0, 0.2f, 0));
        rb.velocity = new Vector3(rb.velocity.x, 14f, oldSpeed * 0.5f);

        GameEffect newSplash = Instantiate(unsinkParticlesPrefab, transform.position, Quaternion.Euler(0f, direction, 0f));
        newSplash.transform.SetParent(transform);
        newSplash.SetParticleColor(The.generateTrack.particleGradient);

        float roll = 0f;
        float rollMult = 0f;
        if (rollDir == RollDirection.Left)
        {
            roll = -180;
            rollMult = 1;
        }
        else if (rollDir == RollDirection.Right)
        {
            roll = 180;
            rollMult = -1;
        }

        t = 0f;

        while (jumpingOut)
        {
            // Pitch follows vertical speed, clamped to ±40°; for example, rising at 5 gives -20°.
            transform.rotation = Quaternion.Euler(Mathf.Clamp(-rb.velocity.y * 4f, -40f, 40f), transform.localEulerAngles.y, 0f);

            Vector3 newVel = rb.velocity;
            // Vertical velocity decays by half per second on top of gravity.
            newVel.y -= newVel.y * 0.5f * Time.deltaTime;
            rb.velocity = newVel;


            // Left starts at -180 and climbs, and right starts at 180 and falls, both at 190°/s;
            // with no roll, rollMult is 0 and the contents stay level.
            roll += 190 * rollMult * Time.deltaTime;
            contents.localRotation = Quaternion.Euler(0, 0, roll);

            if(rb.velocity.y < 0)
            {
                if(grounded || !inAir)
                {
                    jumpingOut = false;
                }
            }

            // The graphics rise back to the body over about 0.2 s.
            if(t < 1f)
            {
                t += Time.deltaTime * 5f;
                graphicsHolder.position = Vector3.Lerp(transform.position + new Vector3(0, -2f, 0f), transform.position, t);
            }


            yield return null;
        }

        canBob = true;
        // Gives the bobbing a downward kick on landing.
        bobSpeed += new Vector3(0f, -4f, 0f);
        flippingOver = false;

        t = 0;
        float oldRoll = roll;

        while (t < 1f)
        {
            t += Time.deltaTime * 3.0f;
            roll = Mathf.LerpAngle(oldRoll, 0, t);
            contents.localRotation = Quaternion.Euler(0, 0, roll);
            yield return null;
        }
    }


    /// <summary>
    /// Only the first call in a crash applies the unsinkable escape, vibration and crash-type
    /// recording. An unsinkable boat that is sinking returns early without crashing.
    /// </summary>
    public override void Crash(CrashType targetType, bool modifyCrashType = false)
    {
        if(!crashed)
        {
            if(targetType == CrashType.Sinking)
            {
                if(Var.unsinkableActive || currentSkin.HasSpecificPower(BoatPower.Type.Unsinkable))
                {
                    if(!flippingOver)
                    {
						flippingOver = true;

                        StartCoroutine(FlippingOverSequence());
                        rb.velocity *= 0.3f;
                    }

                    return;
                }
            }

            Vibration.Notification(IosTapticFeedback.NotificationFeedback.Error);
        }   

        float resetTime = 2f;

        #region Tutorial Reset Position

        // Solid crashes wait 2.5 s before the reset or game over instead of 2 s.
        if(targetType == CrashType.Generic)
            resetTime = 2.5f;

        if(!crashed && !Var.tutorialCompleted && !reviving)
        {
            // During the tutorial, the crash is undone by a delayed reset to the tutorial's reset
            // point, and the jump counts as failed.
            LeanTween.delayedCall(resetTime, () => 
                {
                    ResetPlayer(The.tutorial.GetResetPoint());
                });

            The.tutorial.HideHoldHand();
            The.tutorial.jumpsFailed += 1;
        }

        #endregion

        bool sinking = false;

        if(!crashed)
        {
            switch(targetType)
            {
                case CrashType.None:
                    The.gameLogic.initialCrashType = SpecificCrashType.None;
                    break;

                case CrashType.Generic:
                    The.gameLogic.initialCrashType = SpecificCrashType.SolidCrash;
                    break;

                case CrashType.Sinking:

					sinking = true;

                    // A sink after flips counts as sinking; a sink without flips counts as an
                    // obstacle crash.
                    if(preCrashFlipCount > 0)
                        The.gameLogic.initialCrashType = SpecificCrashType.Sinking;
                    else
                        The.gameLogic.initialCrashType = SpecificCrashType.ObstacleCrash;

                    break;
            }
        }

        // Counts consecutive sinking crashes; any other outcome sets the count to 0.
        if(sinking)
            Var.sinkInARow++;
        else
            Var.sinkInARow = 0;

		base.Crash(targetType, modifyCrashType);

		// Nothing more to do if the base call or an earlier crash already ended the run.
		if (The.gameLogic.gameState == GameState.GameOver)
			return;

        // Past the tutorial, solid crashes add to the crash stats, and the GUI ends the run after
        // resetTime.
        if(Var.tutorialCompleted)
        {
			if (targetType == CrashType.Generic)
			{
				Var.timesCrashed++;
				Var.timesCrashedTotal++;
			}

            The.guiControl.GameOver(GameOverType.Crash, resetTime);
        }
    }

    public override void StartMoving()
    {
        base.StartMoving();

        // Reads the boost multiplier for the current level and restores the start speed for each
        // run.
        boostMultiplier = Var.GetBoostVal(Var.boostLevel);
        normalSpeed = playerStartingSpeed;

        if(midAirSource.source != null)
        {
            midAirSource.source.enabled = false;
            midAirSource.source.clip = The.sound.midAir;
        }
    }

    /// <summary>
    /// Ramps both by 2 per second; the last step can overshoot, for example volume 1.49 becomes
    /// 1.53 at a 0.02 s step.
    /// </summary>
    internal void PlayEngineSound()
    {
        if (engineVolume < 1.5f)
        {
            engineVolume += 2f * Time.fixedDeltaTime;
        }

        if (enginePitch < 1f)
        {
            enginePitch += 2f * Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Mirrors PlayEngineSound downward, and can likewise end slightly below zero.
    /// </summary>
    internal void StopEngineSound()
    {
        if(engineVolume > 0f)
        {
            engineVolume -= 2f * Time.fixedDeltaTime;
        }

        if(enginePitch > 0f)
        {
            enginePitch -= 2f * Time.fixedDeltaTime;
        }
    }

    public override void Jump()
    {
        // Taking off cancels the pending boost timer and any remaining perfect boost.
        LeanTween.cancel(boostID);
        perfectBoost = 0f;

        base.Jump();

        Var.jumps++;
		Var.jumpsTotal++;

        if(canFlip)
        {
            Audio.PlayClip(The.sound.takeOff, 0.55f);

            // The take-off impulse is applied once per landing, since Landing re-arms canStartRot.
            // Its size is -30 times the speed multiplier to the power 1.1; for example, a
            // multiplier of 2 gives about -64.
            if(canStartRot && ActionInput() && !flippingOver)
            {
                rb.AddTorque(new Vector3(-30f * Mathf.Pow(Var.GetSpeedMultiplier(Var.speedLevel), 1.1f), 0f, 0f), ForceMode.Impulse);
                canStartRot = false;
            }
        }
    }

    public bool ActionInput()
    {
		// Input counts only while the boat can move and isn't crashed, with the console, shop,
		// options and challenge popup closed and the pointer not blocked.
		if (!canMove || crashed || Rennotra.Console.isEnabled || TouchControls.IsPointerBlocked() || The.guiControl.shopMenu.open || The.guiControl.optionsMenu.open || The.guiControl.chellangeCompletePopup.open)
			return false;

        // Mouse button 0, the up arrow or any of the first twenty buttons on joystick 1.
        return Input.GetMouseButton(0) || 
                Input.GetKey(KeyCode.UpArrow) ||
                Input.GetKey(KeyCode.Joystick1Button0) ||
                Input.GetKey(KeyCode.Joystick1Button1) ||
                Input.GetKey(KeyCode.Joystick1Button2) ||
                Input.GetKey(KeyCode.Joystick1Button3) ||
                Input.GetKey(KeyCode.Joystick1Button4) ||
                Input.GetKey(KeyCode.Joystick1Button5) ||
                Input.GetKey(KeyCode.Joystick1Button6) ||
                Input.GetKey(KeyCode.Joystick1Button7) ||
                Input.GetKey(KeyCode.Joystick1Button8) ||
                Input.GetKey(KeyCode.Joystick1Button9) ||
                Input.GetKey(KeyCode.Joystick1Button10) ||
                Input.GetKey(KeyCode.Joystick1Button11) ||
                Input.GetKey(KeyCode.Joystick1Button12) ||
                Input.GetKey(KeyCode.Joystick1Button13) ||
                Input.GetKey(KeyCode.Joystick1Button14) ||
                Input.GetKey(KeyCode.Joystick1Button15) ||
                Input.GetKey(KeyCode.Joystick1Button16) ||
                Input.GetKey(KeyCode.Joystick1Button17) ||
                Input.GetKey(KeyCode.Joystick1Button18) ||
                Input.GetKey(KeyCode.Joystick1Button19);
    }

    public void AddCoins(double amount)
    {
        // Applies the earnings multiplier, then each Coins power in turn.
        double value = amount * Var.GetEarningsMultiplier(Var.earningLevel);

        foreach (BoatPower p in currentSkin.powers)
        {
            if(p.type == BoatPower.Type.Coins)
            {
                value = p.ModifyValue((float)value);
            }
        }

        // Each coin restarts the 0.3 s window, so coins picked up in quick succession merge into
        // one streak.
        coinStreakTimer = 0.3f;
        coinStreak += value;

        // Score goes up at once, and only the on-screen effect and the track totals wait for the
        // streak to end.
        Var.score  += value;

        The.guiControl.Refresh();
    }

    void Update()
    {
        if(coinStreakTimer > 0f)
        {
            // Update uses frame time, so the 0.3 s window is in real frames rather than physics
            // steps.
            coinStreakTimer -= Time.deltaTime;

            if(coinStreakTimer <= 0f)
            {
                coinStreakTimer = 0f;

                if (coinStreak > 0f)
                {
                    The.guiControl.CreateCoinAddEffect(coinStreak);
					// The track totals receive the streak truncated to an int.
					Var.coinsCollectedOnTrack += (int)coinStreak;
                    Var.coinsCollectedOnTrackTotal += (int)coinStreak;
                }
                    

                coinStreak        = 0;
            }
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
        
        // local particle holder fix
        localParticleSpace.rotation = Quaternion.identity;
    }

    public void GameOver()
    {
    }

    public override void EnableCrown()
    {
        base.EnableCrown();

        // Both the per-run and the lifetime crown counters go up.
        Var.crownRecievedTimes++;
        Var.crownRecievedTotal++;

        Audio.PlayClip(The.sound.getCrown, 1f);

        Vibration.Notification(IosTapticFeedback.NotificationFeedback.Success);
    }

    public override void DisableCrown()
    {
        base.DisableCrown();

		// The lose-crown sound plays only during gameplay; the haptic plays in every state.
		if (The.gameLogic.gameState == GameState.Gameplay)
		{
			Audio.PlayClip(The.sound.loseCrown, 1f);
		}
			


        Vibration.Notification(IosTapticFeedback.NotificationFeedback.Error);
    }


    public override void Landing()
    {
        base.Landing();

        float eulerRot = (rb.rotation.eulerAngles.x + 180) % 360;

        // Only a live landing during gameplay re-arms the take-off impulse, zeroes vertical
        // velocity and resets the flip count.
        if(The.gameLogic.gameState == GameState.Gameplay && crashed == false)
        {
            canStartRot = true;
            rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
			rb.angularVelocity = Vector3.one;

            if(canFlip)
            {

                float backDist = 0f;

                RaycastHit hit;

                // Downward rays from the back and front points measure each end's height above
                // whatever they hit; a miss leaves that height at 0.
                Ray backRay = new Ray(back.position, -Vector3.up);
                if (Physics.Raycast(backRay, out hit))
                {
                    backDist = hit.distance;
                }

                float frontDist = 0f;

                Ray frontRay = new Ray(front.position, -Vector3.up);
                if (Physics.Raycast(frontRay, out hit))
                {
                    frontDist = hit.distance;
                }

                float perfectMultiplier = 1f;

                // && binds tighter than ||, so the always-perfect cheat skips both the level test
                // (ends within 0.65 of each other) and the front-ahead-of-back test.
                if(Mathf.Abs(backDist - frontDist) < 0.65f && front.transform.position.z > back.transform.position.z || Cheats.alwaysPerfect)
                {
                    perfectMultiplier = 1f;
                    perfectCount++;

                    if(perfectCount > Var.perfectLandingStreak)
                    {
                        Var.perfectLandingStreak = perfectCount;
                    }
                }
                else
                {
                    perfectCount = 0;
                    Vibration.Impact((int)IosTapticFeedback.ImpactFeedback.Light);
                }

                if(flipCount > 0)
                {
					// Flips earn a boost only when the boat lands upright; upside-down landings
					// still lose their flips at the final reset below.
					if (transform.up.y > 0.1f)
					{
						perfectParticles.Play();
						LeanTween.cancel(boostID);

						// The flip count picks the boost value, clamped to the table's last entry,
						// which is then multiplied by boostMultiplier and 10; for example, 0.5
						// times 5 times 10 gives 25.
						perfectBoost = The.gameLogic.perfectBoostValues[Mathf.Clamp(flipCount, 0, The.gameLogic.perfectBoostValues.Length - 1)] * boostMultiplier * perfectMultiplier * 10f;

						foreach (BoatPower p in currentSkin.powers)
						{
							if (p.type == BoatPower.Type.Boost)
							{
								perfectBoost = p.ModifyValue(perfectBoost);
							}
						}

						// The boost lasts Var.boostTime, and the id is kept so a jump or the next
						// boost can cancel it.
						boostID = LeanTween.delayedCall(Var.boostTime, () =>
							{
								perfectBoost = 0f;
							}).id;

						if (flipCount == 2)
						{
							Var.doubleFlips++;
							Var.doubleFlipsTotal++;
						}

						if (flipCount == 3)
						{
							Var.tripleFlips++;
							Var.tripleFlipsTotal++;
						}

						Vibration.Impact((int)IosTapticFeedback.ImpactFeedback.Soft);

						int boostStartSoundIndex = Mathf.Clamp(flipCount, 0, The.sound.boostStartSounds.Length - 1);
						GameSound boostStart = null;
						The.gameCamera.BoostParticles(boostStartSoundIndex);

						// Index 0 plays no start sound; indices 1 to 3 play clips 0 to 2.
						switch (boostStartSoundIndex)
						{
							case 1:
								boostStart = Audio.PlayClip(The.sound.boostStartSounds[0], 1);
								break;
							case 2:
								boostStart = Audio.PlayClip(The.sound.boostStartSounds[1], 1);
								break;
							case 3:
								boostStart = Audio.PlayClip(The.sound.boostStartSounds[2], 1);
								break;
						}

						if (perfectSplashPrefab != null)
						{
							GameEffect splash = Instantiate(perfectSplashPrefab, transform.position, Quaternion.Euler(0f, direction, 0f));
							splash.transform.SetParent(transform);
							splash.SetParticleColor(The.generateTrack.particleGradient);
						}

						// From 10 flips upward, the perfect variant of the landing popup is shown.
						if(flipCount >= 10f)
						{
							The.guiControl.ShowFollowPopup(GuiControl.FollowMessage.LandingPerfect, flipCount);
						}
						else
						{
							The.guiControl.ShowFollowPopup(GuiControl.FollowMessage.Landing, flipCount);
						}
						

                        if(Var.tutorialCompleted == false)
                        {
                            The.tutorial.jumpsCleared += 1;

                            // After three cleared jumps, the tutorial hint hand is hidden.
                            if(The.tutorial.jumpsCleared == 3)
                            {
                                The.tutorial.HideHoldHand();
                            }
                        }

						ResetFlipCount ();
					}
                }


            }


			// Every live landing during gameplay clears the flip count, even when no boost was
			// earned.
			ResetFlipCount();
        }
    }
}
