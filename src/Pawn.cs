using UnityEngine;

/// <summary>
/// A racing boat: the player and the bots. It idles on the water until StartMoving, then drives
/// forward along its direction, rides the water found by a downward raycast, jumps when the water
/// drops away and lands when it meets it again. Flipping in the air is left to the rigidbody.
/// </summary>
public class Pawn : MonoBehaviour
{
	public enum CrashType
	{
		None,
		Generic,
		Sinking
	}

	public enum SpecificCrashType
	{
		None,
		SolidCrash,
		Sinking,
		ObstacleCrash
	}

	/* Debug sliders */
	public static float speedMultiplier = 1f;
	public static float drag = 1f;
	public static float acceleration = 10f;
	public static int maxAngle = 45;

	[Header("Pawn")]
	public Rigidbody rb;
	public CapsuleCollider capsuleCollider;
	public Transform graphicsHolder;
	public Transform contents;
	public Transform front;
	public Transform back;
	public Transform localParticleSpace;
	public ParticleSystem perfectParticles;
	public ParticleSystem sinkingParticles;
	public GameEffect bigSplashPrefab;
	public GameEffect unsinkParticlesPrefab;
	public GameEffect perfectSplashPrefab;
	public GameObject crown;
	public float normalSpeed = 3f;
	public float fastSpeed = 25f;
	public float maxJumpSpeed = 60f;

	internal float speed;
	internal float perfectBoost;
	internal float direction;
	internal bool accelerating;
	internal bool canMove;
	internal bool reviving;
	internal bool crashed;
	internal CrashType crashType;
	internal bool inAir;
	internal bool grounded;
	internal float groundHeight;
	internal bool canFlip = true;
	internal bool canStartRot = true;
	internal bool canBob = true;
	internal Vector3 bobSpeed;
	internal int flipCount;
	internal int preCrashFlipCount;
	internal bool rampJump;
	internal int distance;
	internal int racePosition;
	internal ShipSkin currentSkin;

	/// <summary>Set by StartMoving; until then the boat only floats.</summary>
	protected bool moving;

	private float surfaceClimb;
	private float bobOffset;

	/// <summary>How far above the water a boat may rise and still count as on it.</summary>
	private const float waterContact = 0.5f;

	public virtual void Awake()
	{
		The.gameLogic.pawns.Add(this);
		canMove = true;
	}

	public virtual void Start()
	{
		groundHeight = transform.position.y;
		if (crown)
		{
			crown.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		if (The.gameLogic)
		{
			The.gameLogic.pawns.Remove(this);
		}
	}

	public virtual void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		float previousGround = groundHeight;
		RaycastHit hit;
		bool overWater = Physics.Raycast(transform.position + Vector3.up * 3f, Vector3.down, out hit, 100f, The.gameLogic.waterLayer);
		// Under the surface the ray starts inside the water and finds none: a wreck keeps the level it
		// last knew.
		groundHeight = overWater ? hit.point.y : crashed ? previousGround : float.NegativeInfinity;

		if (crashed)
		{
			if (crashType == CrashType.Sinking)
			{
				// A sunk boat goes down slowly and settles a few metres under the surface.
				rb.velocity = new Vector3(rb.velocity.x, -1f, rb.velocity.z);
				if (transform.position.y < groundHeight - 3f)
				{
					transform.position = new Vector3(transform.position.x, groundHeight - 3f, transform.position.z);
				}
			}
			else if (transform.position.y < groundHeight && rb.velocity.y < 0f)
			{
				// A wrecked boat comes to rest on the water.
				rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
				transform.position = new Vector3(transform.position.x, groundHeight, transform.position.z);
			}
			return;
		}

		Drive(dt);

		float gap = transform.position.y - groundHeight;
		if (inAir)
		{
			if (gap <= 0f && rb.velocity.y <= 0f)
			{
				Touchdown();
			}
		}
		else if (gap > waterContact || rb.velocity.y > surfaceClimb + 2f)
		{
			// The water dropped away, or something (a ramp) launched the boat.
			inAir = true;
			grounded = false;
			rb.velocity = new Vector3(rb.velocity.x, Mathf.Min(rb.velocity.y, maxJumpSpeed), rb.velocity.z);
			Jump();
		}
		else
		{
			// Rides the surface: the climb of the water under the boat becomes its upward speed, so
			// it leaves a wave crest with the speed it climbed at.
			float climb = dt > 0 ? (groundHeight - previousGround) / dt : 0f;
			surfaceClimb = Mathf.Lerp(surfaceClimb, Mathf.Max(0f, climb), 0.3f);
			rb.velocity = new Vector3(rb.velocity.x, surfaceClimb, rb.velocity.z);
			transform.position = new Vector3(transform.position.x, groundHeight, transform.position.z);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(-Mathf.Atan2(surfaceClimb, Mathf.Max(1f, rb.velocity.z)) * Mathf.Rad2Deg, 0f, 0f), 10f * dt);
			rb.angularVelocity = Vector3.zero;
		}
		Bob(dt);
	}

	/// <summary>
	/// Forward speed eases between normalSpeed and fastSpeed (accelerating), plus the perfect
	/// boost, scaled by the speed multipliers, along direction.
	/// </summary>
	private void Drive(float dt)
	{
		if (!moving)
		{
			rb.velocity = new Vector3(0f, rb.velocity.y, 0f);
			return;
		}
		// Only the water pushes or brakes: in the air the speed holds.
		if (!inAir)
		{
			float target = accelerating ? fastSpeed : normalSpeed;
			speed = Mathf.MoveTowards(speed, target, (accelerating ? acceleration : acceleration * drag) * dt);
		}
		direction = Mathf.Clamp(direction, -maxAngle, maxAngle);
		float levelMultiplier = this is PlayerControl ? Var.GetSpeedMultiplier(Var.speedLevel) : 1f;
		float forward = (speed + perfectBoost) * speedMultiplier * levelMultiplier;
		float yaw = direction * Mathf.Deg2Rad;
		float x = transform.position.x;
		float halfWidth = Var.trackWidth * 0.5f;
		float sideways = Mathf.Sin(yaw) * forward;
		if ((x > halfWidth && sideways > 0f) || (x < -halfWidth && sideways < 0f))
		{
			sideways = 0f;
		}
		rb.velocity = new Vector3(sideways, rb.velocity.y, Mathf.Cos(yaw) * forward);
		graphicsHolder.localRotation = Quaternion.Euler(0f, direction, 0f);
	}

	private void Touchdown()
	{
		inAir = false;
		grounded = true;
		surfaceClimb = 0f;
		transform.position = new Vector3(transform.position.x, groundHeight, transform.position.z);
		// Landing on the back sinks the boat; Landing itself still runs first for the player's
		// perfect-landing check.
		bool upsideDown = transform.up.y < 0f;
		// The jump's flips are kept for the crash to tell a sink after a flip; Landing clears them.
		preCrashFlipCount = flipCount;
		Landing();
		if (upsideDown)
		{
			Crash(CrashType.Sinking);
		}
		else
		{
			transform.rotation = Quaternion.identity;
		}
		bobSpeed += new Vector3(0f, -3f, 0f);
	}

	private void Bob(float dt)
	{
		if (!canBob)
		{
			return;
		}
		// A damped spring pulls the hull back to the waterline; dips push it down.
		bobSpeed += new Vector3(0f, -bobOffset * 40f - bobSpeed.y * 6f, 0f) * dt;
		bobOffset += bobSpeed.y * dt;
		float bob = currentSkin ? bobOffset * currentSkin.bobFactor : bobOffset;
		graphicsHolder.localPosition = new Vector3(0f, bob, 0f);
	}

	public virtual void LateUpdate()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		JumpRamp ramp = other.GetComponentInParent<JumpRamp>();
		if (ramp && !crashed)
		{
			ramp.Use(this);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (crashed)
		{
			return;
		}
		Pawn other = collision.gameObject.GetComponentInParent<Pawn>();
		if (other)
		{
			// Boats that touch push each other apart.
			float side = Mathf.Sign(transform.position.x - other.transform.position.x);
			transform.position += new Vector3(side * 0.5f, 0f, 0f);
			if (this is PlayerControl)
			{
				Var.timesBumpedOppenent++;
				Var.timesBumpedOppenentTotal++;
			}
			return;
		}
		if ((The.gameLogic.solidLayers.value & (1 << collision.gameObject.layer)) != 0 && !(this is PlayerControl && Cheats.godmode))
		{
			Crash(CrashType.Generic);
		}
	}

	public virtual void ResetPlayer(float posZ = 0f)
	{
	}

	public virtual void Crash(CrashType targetType, bool modifyCrashType = false)
	{
		if (crashed)
		{
			if (modifyCrashType)
			{
				crashType = targetType;
			}
			return;
		}
		crashed = true;
		crashType = targetType;
		preCrashFlipCount = flipCount;
		accelerating = false;
		rb.constraints = RigidbodyConstraints.None;
		if (currentSkin && currentSkin.colliderHolder)
		{
			currentSkin.colliderHolder.SetActive(true);
		}
		if (targetType == CrashType.Sinking)
		{
			if (sinkingParticles)
			{
				sinkingParticles.Play();
			}
			Collider[] colliders = GetComponentsInChildren<Collider>();
			foreach (TrackScript piece in The.generateTrack.waterPieces)
			{
				foreach (Collider col in colliders)
				{
					Physics.IgnoreCollision(piece.meshCollider, col, true);
				}
			}
			PlayRandom(The.sound.drownSounds);
		}
		else
		{
			// A solid crash throws the boat up and back, tumbling.
			rb.velocity = new Vector3(rb.velocity.x * 0.3f, 6f, -rb.velocity.z * 0.2f);
			rb.angularVelocity = new Vector3(Random.Range(-5f, 5f), 0f, Random.Range(-5f, 5f));
			Instantiate(The.generateTrack.explosionPrefab, transform.position, Quaternion.identity);
			PlayRandom(The.sound.crashSounds);
		}
	}

	private void PlayRandom(AudioClip[] clips)
	{
		if (clips.Length > 0)
		{
			Audio.PlayClipAt(clips[Random.Range(0, clips.Length)], transform.position);
		}
	}

	public virtual void StartMoving()
	{
		moving = true;
		canMove = true;
	}

	/// <summary>Leaves the water; a jump that no ramp launched is a wave jump.</summary>
	public virtual void Jump()
	{
		if (this is PlayerControl && !rampJump)
		{
			Var.waveJumps++;
			Var.waveJumpsTotal++;
		}
	}

	public virtual void Landing()
	{
		rampJump = false;
		PlayRandom(The.sound.touchWaterSounds);
	}

	public virtual void EnableCrown()
	{
		if (crown)
		{
			crown.SetActive(true);
		}
	}

	public virtual void DisableCrown()
	{
		if (crown)
		{
			crown.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the skin's model in the boat in place of the old one; the copy keeps the skin's name.
	/// </summary>
	public void SetSkin(ShipSkin skin)
	{
		if (currentSkin != null)
		{
			Destroy(currentSkin.gameObject);
		}
		currentSkin = Instantiate(skin, contents);
		currentSkin.name = skin.name;
		currentSkin.transform.localPosition = new Vector3(0, skin.yOffset, 0);
		currentSkin.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Takes the place the race order gives. In a race the first place wears the crown, and the
	/// player counts an overtake for each place gained.
	/// </summary>
	public void SetPosition(int position)
	{
		int old = racePosition;
		racePosition = position;
		if (old == position || The.gameLogic.gameState != GameState.Gameplay)
		{
			return;
		}
		if (this is PlayerControl && old != 0 && position < old)
		{
			Var.overtakes += old - position;
			Var.overtakesTotal += old - position;
		}
		if (position == 1)
		{
			EnableCrown();
		}
		else if (old == 1)
		{
			DisableCrown();
		}
	}

	/// <summary>A solid right above a rising boat stops its climb.</summary>
	public void DetectCeiling()
	{
		if (rb.velocity.y > 0f && Physics.Raycast(transform.position, Vector3.up, 1.5f, The.gameLogic.solidLayers))
		{
			rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
		}
	}

	public void ResetFlipCount()
	{
		flipCount = 0;
	}
}
