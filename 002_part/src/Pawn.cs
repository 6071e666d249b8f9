using UnityEngine;

/// <summary>
/// A racing boat: the player and the bots.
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
	public float normalSpeed = 3f;
	public float fastSpeed = 30f;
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
	internal int racePosition = 1;
	internal ShipSkin currentSkin;

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void LateUpdate()
	{
	}

	public virtual void ResetPlayer(float posZ = 0f)
	{
	}

	public virtual void Crash(CrashType targetType, bool modifyCrashType = false)
	{
	}

	public virtual void StartMoving()
	{
	}

	public virtual void Jump()
	{
	}

	public virtual void Landing()
	{
	}

	public virtual void EnableCrown()
	{
	}

	public virtual void DisableCrown()
	{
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

	public void SetPosition(int position)
	{
	}

	public void DetectCeiling()
	{
	}

	public void ResetFlipCount()
	{
	}
}
