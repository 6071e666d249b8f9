/*
 * Chase camera for the player's boat. FixedUpdate picks a target rotation, offset and distance
 * from the game state, smooths each one, and places the camera behind the smoothed point along its
 * view. Boosts add particle effects and a field-of-view kick that eases back to the starting FOV.
 * Lock points cap how far forward the camera follows. OnPreCull widens culling to a huge box.
 */
using Rennotra;
using Rennotra.Math;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameCamera : MonoBehaviour
{
	public GameEffect levelUpEffect;

	public GameEffect challengeCompleteEffect;

	public GameEffect finishlineEffect;

	/// <summary>
	/// Z positions kept sorted ascending, so the first entry is the lowest cap.
	/// </summary>
	private List<float> lockPoints;

	public AnimationCurve speedUpCurve;

	public Transform boostEffect1;

	public Transform boostEffect2;

	public Transform boostEffect3;

	public float horizonDistance = 5f;

	/// <summary>
	/// Lowest z the followed point may take during gameplay after the tutorial. This value only
	/// ever rises.
	/// </summary>
	private float maxBackPoint = -50f;

	internal Camera cam;

	internal float origFov;

	internal Vector3 position;

	internal Vector3 targetPosition;

	internal Vector3 target;

	internal Vector3 offset;

	internal Vector3 offsetTarget;

	internal Quaternion rotation;

	internal Quaternion targetRotation;

	internal float distance = 10f;

	internal float targetDistance = 10f;

	internal float targetSpeed = 18f;

	private bool fovZoom;

	private Coroutine zoomFovCoroutine;

	private Coroutine boostParticleCoroutine;

	private float defaultFov;

	private void Awake()
	{
		The.gameCamera = this;
		this.lockPoints = new List<float>();
		// Uses 9:16 portrait as the reference aspect. On a 1080×2340 screen (aspect ≈0.462) the
		// camera shifts about (0, 0.18, −0.35) in its own axes, moving up and back. A wider screen
		// moves it the other way.
		float referenceAspect = 0.5625f;
		float aspect = (float)Screen.width / Screen.height;
		Vector3 translation = base.transform.TransformDirection(new Vector3(0f, (referenceAspect - aspect) * 1.75f, (aspect - referenceAspect) * 3.5f));
		base.transform.position += translation;
		this.EnableBoostEffect(0);
		this.cam = base.GetComponent<Camera>();
		// Captured before any boost; every FOV kick eases back to this value.
		this.defaultFov = this.cam.fieldOfView;
	}

	private void Start()
	{
		this.origFov = this.cam.fieldOfView;
		this.position = base.transform.position;
		this.rotation = base.transform.rotation;
	}

	public void AddLockPoint(float point)
	{
		this.lockPoints.Add(point);
		this.lockPoints.Sort();
	}

	public void RemoveLockPoint(float point)
	{
		this.lockPoints.Remove(point);
		this.lockPoints.Sort();
	}

	/// <summary>
	/// Levels 1–3 show the matching particles and widen the FOV by 5, 10 or 20. Any other level
	/// only hides all three effects.
	/// </summary>
	public void BoostParticles(int level)
	{
		this.EnableBoostEffect(level);
		switch (level)
		{
		case 1:
			this.SpeedUpEffect(5f);
			break;
		case 2:
			this.SpeedUpEffect(10f);
			break;
		case 3:
			this.SpeedUpEffect(20f);
			break;
		}
		// Each boost hides its particles after 1 s; a newer boost stops the older sequence.
		if (this.boostParticleCoroutine != null)
		{
			base.StopCoroutine(this.boostParticleCoroutine);
		}
		this.boostParticleCoroutine = base.StartCoroutine(this.BoostParticleSequence());
	}

	private IEnumerator BoostParticleSequence()
	{
		yield return new WaitForSeconds(1f);
		this.EnableBoostEffect(0);
	}

	/// <summary>
	/// Turns all three effects off first, so at most one boost effect is visible.
	/// </summary>
	private void EnableBoostEffect(int level)
	{
		this.boostEffect1.gameObject.SetActive(false);
		this.boostEffect2.gameObject.SetActive(false);
		this.boostEffect3.gameObject.SetActive(false);
		switch (level)
		{
		case 1:
			this.boostEffect1.gameObject.SetActive(true);
			break;
		case 2:
			this.boostEffect2.gameObject.SetActive(true);
			break;
		case 3:
			this.boostEffect3.gameObject.SetActive(true);
			break;
		}
	}

	private void FixedUpdate()
	{
		this.target = The.playerControl.transform.position;
		// Stops the camera from following the boat below y 0.
		this.target.y = Mathf.Max(this.target.y, 0f);
		this.targetSpeed = 18f;
		switch (The.gameLogic.gameState)
		{
		case GameState.MainMenu:
			this.targetRotation = Quaternion.Euler(22f, -6f, -2f);
			this.offsetTarget = new Vector3(0.1f, 0.6f, 0f);
			this.targetDistance = 10f;
			break;
		case GameState.Gameplay:
			this.targetRotation = Quaternion.Euler(22f, -6f, -2f);
			this.offsetTarget = new Vector3(0.8f, 2f, 0f);
			this.targetDistance = 10f;
			if (Var.tutorialCompleted)
			{
				// Works as a ratchet. With the camera at z 100, the followed point cannot drop
				// below z 88, and that floor never lowers.
				this.maxBackPoint = Mathf.Max(this.maxBackPoint, base.transform.position.z - 12f);
				this.target.z = Mathf.Max(this.target.z, this.maxBackPoint);
			}
			if (this.lockPoints.Count > 0)
			{
				// While any lock point is registered, the smallest one caps forward movement.
				this.target.z = Mathf.Min(this.target.z, this.lockPoints[0]);
			}
			break;
		case GameState.GameOver:
		case GameState.GameOverCoinsCollected:
			this.GameOverState();
			break;
		}
		// Each step moves 5 × fixedDeltaTime of the way, which is 10% at a 0.02 s step. For
		// position, targetSpeed 18 gives 36% per step, while a crash's 4 gives 8% for a slower
		// follow.
		this.rotation = Quaternion.Lerp(this.rotation, this.targetRotation, 5f * Time.fixedDeltaTime);
		this.offset = Vector3.Lerp(this.offset, this.offsetTarget, 5f * Time.fixedDeltaTime);
		this.targetPosition = Vector3.Lerp(this.targetPosition, this.target + this.offset, this.targetSpeed * Time.fixedDeltaTime);
		this.distance = Mathf.Lerp(this.distance, this.targetDistance, 3f * Time.fixedDeltaTime);
		this.position = this.targetPosition + this.rotation * new Vector3(0f, 0f, -this.distance);
		base.transform.position = this.position;
		base.transform.rotation = this.rotation;
	}

	/// <summary>
	/// Snaps the follow point to the player so it does not glide from an old place. Rotation and
	/// distance still ease.
	/// </summary>
	public void ResetCamPosition()
	{
		this.target = The.playerControl.transform.position;
		this.targetPosition = this.target + this.offset;
	}

	/// <summary>
	/// A crash also slows the follow. A win zeroes the offset and moves in to distance 6.
	/// </summary>
	private void GameOverState()
	{
		this.targetDistance = 10f;
		this.targetRotation = Quaternion.Euler(22f, -6f, -2f);
		switch (The.gameLogic.gameOverType)
		{
		case GameOverType.None:
			break;
		case GameOverType.Crash:
			this.offsetTarget = new Vector3(0.7f, 2f, 0f);
			this.targetDistance = 10f;
			this.targetSpeed = 4f;
			break;
		case GameOverType.LoseRace:
			this.offsetTarget = new Vector3(0.7f, 2f, 0f);
			this.targetDistance = 10f;
			break;
		case GameOverType.WinRace:
			this.targetRotation = Quaternion.Euler(22f, -6f, -2f);
			this.offsetTarget = Vector3.zero;
			this.targetDistance = 6f;
			break;
		}
	}

	public void LevelUpEffects()
	{
		this.CreateEffect(this.levelUpEffect);
	}

	public void ChallengeCompleteEffects()
	{
		this.CreateEffect(this.challengeCompleteEffect);
	}

	public void FinishlineEffects()
	{
		this.CreateEffect(this.finishlineEffect);
	}

	public void CreateEffect(GameEffect effect)
	{
		GameEffect gameEffect = UnityEngine.Object.Instantiate<GameEffect>(effect, base.transform);
		gameEffect.gameObject.SetActive(true);
		Audio.PlayClip(The.sound.confettiBurst, 1f);
	}

	/// <summary>
	/// A new kick stops the running one and starts from the FOV already reached, so overlapping
	/// boosts build on each other.
	/// </summary>
	public void SpeedUpEffect(float amount)
	{
		if (this.zoomFovCoroutine != null)
		{
			base.StopCoroutine(this.zoomFovCoroutine);
		}
		this.zoomFovCoroutine = base.StartCoroutine(this.SpeedUpSequence(amount));
	}

	/// <summary>
	/// For the first second, raises the FOV by amount along speedUpCurve. For the next second,
	/// eases from wherever that ended back to defaultFov on a smooth curve.
	/// </summary>
	private IEnumerator SpeedUpSequence(float amount)
	{
		float t = 0f;
		float origFov = this.cam.fieldOfView;
		AnimationCurve smoothCurve = Curves.CreateSmoothCurve();
		while (t < 1f)
		{
			t += Time.deltaTime;
			this.cam.fieldOfView = Mathf.Lerp(origFov, origFov + amount, this.speedUpCurve.Evaluate(t));
			yield return null;
		}
		origFov = this.cam.fieldOfView;
		t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime;
			float evalT = smoothCurve.Evaluate(t);
			this.cam.fieldOfView = Mathf.Lerp(origFov, this.defaultFov, evalT);
			yield return null;
		}
	}

	/// <summary>
	/// Replaces the culling frustum with an orthographic box about 99999 units across, placed
	/// relative to the camera.
	/// </summary>
	private void OnPreCull()
	{
		this.cam.cullingMatrix = Matrix4x4.Ortho(-99999f, 99999f, -99999f, 99999f, 0.001f, 99999f) * Matrix4x4.Translate(Vector3.forward * -99999f / 2f) * this.cam.worldToCameraMatrix;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawCube(new Vector3(0f, 0.5f, base.transform.position.z + this.horizonDistance), new Vector3(3f, 0.1f, 0.1f));
	}
}
