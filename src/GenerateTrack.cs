/*
 * Builds a procedurally extended water course by instantiating track, environment and cloud
 * prefabs at running end points ahead of the camera, and also handles level colours, racer
 * placement, the finish line and coin arcs. Start calls SetCurrentLevel first, because the chosen
 * level and the piece pool it fills feed everything after it; it then lays the opening or tutorial
 * pieces. LateUpdate keeps extending track, environment and clouds as the camera moves forward.
 * GeneratePiece counts pieces against levelLength to force a flat run-in and place the finish
 * line, and GetTrackPiece inserts flat filler pieces after each random pick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenerateTrack : MonoBehaviour
{
	/// <summary>
	/// Pieces before the finish that are forced flat; with levelLength 75 and 8 here, every piece
	/// from count 68 on is flat (68 + 8 &gt; 75), and piece 75 becomes the finish line.
	/// </summary>
	public int finishBufferLength = 8;

	/// <summary>
	/// Random-pick pool filled by SetCurrentLevel; entries listed more than once are picked more
	/// often.
	/// </summary>
	private List<TrackScript> allTrackPieces = new List<TrackScript>();

	public float finishPosition = float.PositiveInfinity;

	[HideInInspector]
	public bool transitionMade = true;

	[Reorderable]
	public levelData[] normalLevels;

	[Reorderable]
	public levelData[] bonusLevels;

	private int levelLength = 75;

	/// <summary>
	/// Decremented once per flat filler piece in GetTrackPiece and reset to 120 when it reaches
	/// zero.
	/// </summary>
	internal int rampCountdown = 120;

	[Header("Track Pieces")]
	public TrackScript flatPiece;
	public TrackScript finishlinePiece;
	public TrackScript simpleJump;
	public TrackScript[] bonusPieces1;
	public TrackScript[] bonusPieces2;
	public TrackScript[] bonusPieces3;
	public TrackScript[] bonusPieces4;
	public TrackScript[] bonusPieces5;
	public TrackScript[] bonusPieces6;

	[Header("Prefabs")]
	public GameEffect explosionPrefab;
	public GameEffect smokeEffectPrefab;
	public CoinItem coinPrefab;
	public CoinSpawner[] coinShapes;

	public ParticleSystem.MinMaxGradient particleGradient;

	[HideInInspector]
	public int pieceCount = 0;

	public Transform trackParent;

	public Transform cloudParent;

	[HideInInspector]
	public Vector3 endPoint;

	[HideInInspector]
	public Vector3 envEndPoint;

	/// <summary>
	/// Flat pieces still to be laid before GetTrackPiece makes its next random pick.
	/// </summary>
	private int buffersNeeded;

	public bool useDebugVal;

	public int currentLevelId;

	[HideInInspector]
	public levelData currentlevel;

	public float enemySpwanDistance;

	internal List<TrackScript> waterPieces = new List<TrackScript>();

	public AnimationCurve objectAppearCurve;

	private bool needsFinishLine;

	private bool hasFinish;

	[Header("Ramps")]
	public Transform[] rampPatterns;
	public JumpRamp smallRampPrefab;
	public JumpRamp bigRampPrefab;

	[Header("Graphics")]
	public Material crashedBoatMaterial;

	private float cloudTrigger;

	/// <summary>
	/// Type of the last random pick, used to avoid two picks of the same type in a row.
	/// </summary>
	private TrackScript.pieceType lastPieceType;

	internal bool currentRampSpawned = false;

	internal bool spawningRamp = false;

	internal int rampIntroPieces = 0;

	private string previousCoinShapeName;

	private void Awake()
	{
		// Example: starting level 4 adds 12 pieces to the ramp gap.
		this.rampCountdown = Var.rampSpawnGap + Var.startingLevel * 3;
		The.generateTrack = this;
		this.endPoint = this.trackParent.transform.position;
		// Environment pieces chain from their own point, 1.5 below the track start.
		this.envEndPoint = this.endPoint + new Vector3(0f, -1.5f, 0f);
	}

	/// <summary>
	/// Reads the already assigned currentlevel, so the caller must set it first; six colours tween
	/// over 1.2 s from their present values to that level's.
	/// </summary>
	public void ChangeLevelColors()
	{
		Var.SaveData();
		The.gameCamera.LevelUpEffects();
		Var.levelDistanceStart = The.playerControl.transform.position.z;
		// Places the next goal levelLength tiles past the player's current distance; with 80
		// pieces and a tile length of 10 that is 800 further on.
		Var.levelCompleteDistance = The.playerControl.distance + this.levelLength * Var.tileLength;
		Color gradientBotColor = this.currentlevel.GradientBotColor;
		Color gradientTopColor = this.currentlevel.GradientTopColor;
		LeanTween.value(base.gameObject, delegate(Color col)
		{
			The.background.cam.backgroundColor = col;
		}, The.background.cam.backgroundColor, gradientBotColor, 1.2f).setEaseOutQuad();
		LeanTween.value(base.gameObject, delegate(Color col)
		{
			The.background.skyGradient.color = col;
		}, The.background.skyGradient.color, gradientTopColor, 1.2f).setEaseOutQuad();
		LeanTween.value(base.gameObject, delegate(Color col)
		{
			RenderSettings.fogColor = col;
		}, RenderSettings.fogColor, gradientBotColor, 1.2f).setEaseOutQuad();
		LeanTween.value(base.gameObject, delegate(Color col)
		{
			Shader.SetGlobalColor("_WaterColor", col);
		}, Shader.GetGlobalColor("_WaterColor"), this.currentlevel.waterColor, 1.2f).setEaseOutQuad();
		LeanTween.value(base.gameObject, delegate(Color col)
		{
			Shader.SetGlobalColor("_FoamColor", col);
		}, Shader.GetGlobalColor("_FoamColor"), this.currentlevel.foamColor, 1.2f).setEaseOutQuad();
		LeanTween.value(base.gameObject, delegate(Color col)
		{
			Shader.SetGlobalColor("_ShoreFoamColor", col);
		}, Shader.GetGlobalColor("_ShoreFoamColor"), this.currentlevel.shoreFoamColor, 1.2f).setEaseOutQuad();
		The.guiControl.RefreshLevel();
		this.currentRampSpawned = false;
	}

	private void SetCurrentLevel()
	{
		// With useDebugVal the inspector id is kept, but completedCycles below still comes from
		// Var.startingLevel.
		if (!this.useDebugVal)
		{
			this.currentLevelId = Var.startingLevel;
		}
		// Each cycle has one slot per normal level plus one bonus slot; with 5 normal levels,
		// starting level 13 gives id 13 % 6 = 1 and 13 / 6 = 2 completed cycles, so bonusPieces1
		// and bonusPieces2 join the pool.
		this.currentLevelId %= this.normalLevels.Length + 1;
		int completedCycles = Var.startingLevel / (this.normalLevels.Length + 1);
		if (this.currentLevelId == this.normalLevels.Length)
		{
			// Id 5 in the same example is the bonus slot, which rotates through bonusLevels by
			// cycle count.
			this.currentlevel = this.bonusLevels[completedCycles % this.bonusLevels.Length];
		}
		else
		{
			this.currentlevel = this.normalLevels[this.currentLevelId];
		}
		// AddRange appends without clearing, so the pool is built only once, from Start.
		this.allTrackPieces.AddRange(this.currentlevel.levelTrackPieces);
		if (completedCycles >= 1)
		{
			this.allTrackPieces.AddRange(this.bonusPieces1);
		}
		if (completedCycles >= 2)
		{
			this.allTrackPieces.AddRange(this.bonusPieces2);
		}
		if (completedCycles >= 3)
		{
			this.allTrackPieces.AddRange(this.bonusPieces3);
		}
		if (completedCycles >= 4)
		{
			this.allTrackPieces.AddRange(this.bonusPieces4);
		}
		if (completedCycles >= 5)
		{
			this.allTrackPieces.AddRange(this.bonusPieces5);
		}
		if (completedCycles >= 6)
		{
			this.allTrackPieces.AddRange(this.bonusPieces6);
		}
	}

	private void Start()
	{
		this.SetCurrentLevel();
		this.particleGradient = new ParticleSystem.MinMaxGradient(this.currentlevel.ParticleColor1, this.currentlevel.ParticleColor2);
		The.background.cam.backgroundColor = this.currentlevel.GradientBotColor;
		The.background.skyGradient.color = this.currentlevel.GradientTopColor;
		RenderSettings.fogColor = this.currentlevel.GradientBotColor;
		// Later levels lengthen the course by one piece per level, up to 20 pieces.
		this.levelLength = this.currentlevel.length + Mathf.Min(20, Var.startingLevel);
		if (!Var.tutorialCompleted)
		{
			this.levelLength = 32;
		}
		// The goal distance sits 10 units short of the end of the last piece.
		Var.levelCompleteDistance = this.levelLength * Var.tileLength - 10f;
		// Example: 80 pieces, lastSpawnFormFinish 10 and 2 upgrades give 68 tiles over which
		// racers are spread.
		this.enemySpwanDistance = (this.levelLength - (The.racingControl.lastSpawnFormFinish + Var.timesUpgradedInLevel)) * Var.tileLength;
		Var.levelDistanceStart = 0f;
		Shader.SetGlobalColor("_WaterColor", this.currentlevel.waterColor);
		Shader.SetGlobalColor("_FoamColor", this.currentlevel.foamColor);
		Shader.SetGlobalColor("_ShoreFoamColor", this.currentlevel.shoreFoamColor);
		if (this.currentlevel.dock)
		{
			WaterDock waterDock = UnityEngine.Object.Instantiate<WaterDock>(this.currentlevel.dock, this.trackParent);
			Vector3 position = The.playerControl.transform.position;
			waterDock.transform.position = new Vector3(position.x - 1f, 0f, position.z + 0.5f);
		}
		The.racingControl.racersSpawned = 0;
		int side = 1;
		// Three starting racers alternate left and right of centre via side flipping sign.
		for (int i = 0; i < 3; i++)
		{
			// These pieces pass false so GeneratePiece adds no racer of its own; the racers here
			// are placed explicitly.
			this.GeneratePiece(this.flatPiece, false);
			The.racingControl.GenerateRacer(this.endPoint / 2.5f + new Vector3(-Var.trackWidth * side / 4f, 3f, UnityEngine.Random.Range(-3f, -0.5f)));
			side *= -1;
		}
		if (!Var.tutorialCompleted)
		{
			// The tutorial has no flat buffer; 3 opening pieces plus the 29 below make 32, so the
			// last flat call becomes the finish line.
			this.finishBufferLength = 0;
			The.tutorial.tutorialWaves = new List<TrackScript>();
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(The.tutorial.tutorialCoinsL, true);
			this.GeneratePiece(The.tutorial.tutorialPieceLeft, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(The.tutorial.tutorialCoinsR, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(The.tutorial.tutorialPieceRight, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			// Keeps the returned instances so the tutorial can refer to the two jump pieces.
			The.tutorial.tutorialWaves.Add(this.GeneratePiece(The.tutorial.tutorialJump, true));
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			The.tutorial.tutorialWaves.Add(this.GeneratePiece(The.tutorial.tutorialJump2, true));
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(The.tutorial.tutorialObstacle, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
			this.GeneratePiece(this.flatPiece, true);
		}
		else
		{
			this.GeneratePiece(this.simpleJump, true);
		}
		// After the loop side is -1, so this fourth racer sits at +trackWidth/4, and dividing by 2
		// instead of 2.5 places it further along.
		The.racingControl.GenerateRacer(this.endPoint / 2f + new Vector3(-Var.trackWidth * side / 4f, 3f, UnityEngine.Random.Range(-3f, -0.5f)));
		// Makes GetTrackPiece lay the jump's flat filler before its first random pick.
		this.buffersNeeded = this.simpleJump.buffersNeeded;
		this.GenerateEnv(null);
		this.GenerateEnv(null);
		// Each call adds at most one cloud, and only while the cloud trigger is within 500 of the
		// camera.
		for (int i = 0; i < 30; i++)
		{
			this.GenerateCloud();
		}
	}

	private void LateUpdate()
	{
		Vector3 position = The.gameCamera.transform.position;
		// The look-ahead grows with camera height: at y 20 it is 150 + 60 = 210 units; at most one
		// piece of each kind is added per frame.
		if (position.z + 150f + position.y * 3f > this.endPoint.z)
		{
			this.GeneratePiece(null, true);
		}
		if (position.z + 320f > this.envEndPoint.z)
		{
			this.GenerateEnv(null);
		}
		this.GenerateCloud();
	}

	private void BatchTrackPieces()
	{
		List<GameObject> staticObjects = new List<GameObject>();
		// Includes inactive children; every static renderer under trackParent is gathered again on
		// each call.
		MeshRenderer[] renderers = this.trackParent.GetComponentsInChildren<MeshRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i].gameObject.isStatic)
			{
				staticObjects.Add(renderers[i].gameObject);
			}
		}
		StaticBatchingUtility.Combine(staticObjects.ToArray(), this.trackParent.gameObject);
	}

	public TrackScript GeneratePiece(TrackScript piece = null, bool canHaveRacer = true)
	{
		this.pieceCount++;
		// The order matters: forced flat first, then a random pick only if no piece was given, and
		// the finish override last so it wins at the exact count.
		if (this.needsFinishLine || this.pieceCount + this.finishBufferLength > this.levelLength)
		{
			piece = this.flatPiece;
		}
		if (piece == null)
		{
			piece = this.GetTrackPiece();
		}
		if (this.pieceCount == this.levelLength)
		{
			piece = this.finishlinePiece;
			this.hasFinish = true;
			this.needsFinishLine = false;
		}
		TrackScript trackScript = UnityEngine.Object.Instantiate<TrackScript>(piece, this.endPoint, Quaternion.identity);
		this.endPoint = trackScript.endPoint.position;
		trackScript.transform.parent = this.trackParent;
		// Only flat pieces can bring a racer, and only when the caller allows it.
		if (piece == this.flatPiece)
		{
			// Racers are spread evenly over enemySpwanDistance: with 600, 6 racers and 3 already
			// spawned, the next one appears once the track end passes z 300, 150 ahead of the
			// player.
			if (this.endPoint.z > this.enemySpwanDistance / The.racingControl.racerCount * The.racingControl.racersSpawned && canHaveRacer)
			{
				The.racingControl.GenerateRacer(new Vector3(0f, 0f, The.playerControl.transform.position.z + 150f) + new Vector3(UnityEngine.Random.Range(-Var.trackWidth / 3f, Var.trackWidth / 3f), 3f, UnityEngine.Random.Range(-3f, -0.5f)));
			}
		}
		return trackScript;
	}

	public void GenerateEnv(TrackScript piece = null)
	{
		if (piece == null)
		{
			piece = this.GetEnvPiece();
		}
		// Unlike track pieces, environment pieces keep their prefab's rotation, and each one
		// triggers a fresh static batch.
		TrackScript trackScript = UnityEngine.Object.Instantiate<TrackScript>(piece, this.envEndPoint, piece.transform.rotation);
		this.envEndPoint = trackScript.endPoint.position;
		trackScript.transform.parent = this.trackParent;
		this.BatchTrackPieces();
	}

	private TrackScript GetTrackPiece()
	{
		// The pool must not be empty, because the index is drawn from allTrackPieces.Count.
		if (this.buffersNeeded <= 0 && !this.spawningRamp)
		{
			TrackScript trackScript = this.currentlevel.levelTrackPieces[0];
			// Up to 10 tries for a different type; if all 10 match the last one, the tenth pick is
			// used and lastPieceType is left as it was.
			for (int i = 0; i < 10; i++)
			{
				trackScript = this.allTrackPieces[UnityEngine.Random.Range(0, this.allTrackPieces.Count)];
				if (this.lastPieceType != trackScript.Type)
				{
					this.lastPieceType = trackScript.Type;
					break;
				}
			}
			this.buffersNeeded = trackScript.buffersNeeded;
			return trackScript;
		}
		// Filler branch: the count is clamped at zero, and a ramp intro uses its own counter
		// instead of rampCountdown.
		this.buffersNeeded--;
		if (this.buffersNeeded < 0)
		{
			this.buffersNeeded = 0;
		}
		if (this.spawningRamp)
		{
			this.rampIntroPieces--;
		}
		else
		{
			this.rampCountdown--;
			if (this.rampCountdown <= 0)
			{
				this.rampCountdown = 120;
			}
		}
		return this.flatPiece;
	}

	private TrackScript GetEnvPiece()
	{
		return this.currentlevel.environment;
	}

	public void SpawnRampWithIntro()
	{
		// For the next five filler calls, GetTrackPiece returns only flat pieces and counts
		// rampIntroPieces down.
		this.currentRampSpawned = false;
		this.spawningRamp = true;
		this.rampIntroPieces = 5;
	}

	public void GenerateCoinJump()
	{
		base.StartCoroutine(this.CoinJumpSequence());
	}

	private IEnumerator CoinJumpSequence()
	{
		bool active = true;
		float dt = Time.fixedDeltaTime;
		Vector3 origPos = The.playerControl.transform.position;
		Vector3 origVel = The.playerControl.rb.velocity;
		origVel.y = Mathf.Min(origVel.y, The.playerControl.maxJumpSpeed);
		Vector3 coinPos = origPos;
		Vector3 coinVel = origVel;
		Vector3 prevCoinPos = coinPos;
		bool arcAfterShape = Rennotra.Math.Rand.Bool(0.5f);
		int coinCount = 0;
		float halfWidth = Var.trackWidth * 0.5f;
		bool coinShapeSpawned = false;
		// Dry run to find the peak height; with gravity -9.81 and an upward speed of 30 the peak
		// is about 30² / 19.6 ≈ 46 above the start, and if the starting vertical speed is not
		// positive arcHeight stays at the start height.
		while (coinVel.y > 0f)
		{
			coinVel += Physics.gravity * dt;
			coinPos += coinVel * dt;
		}
		float arcHeight = coinPos.y;
		coinPos = origPos;
		coinVel = origVel;
		// Replays the arc at fixed steps, 10 per frame, pushing back at 25 per second² whenever
		// the path leaves the track width.
		while (active)
		{
			for (int i = 0; i < 10; i++)
			{
				coinVel += Physics.gravity * dt;
				if (coinPos.x < -halfWidth)
				{
					coinVel.x += 25f * dt;
				}
				if (coinPos.x > halfWidth)
				{
					coinVel.x -= 25f * dt;
				}
				coinPos += coinVel * dt;
				// A shape is placed at most once, only for arcs peaking above 35, once the upward
				// speed drops below 10.
				if (arcHeight > 35f && coinVel.y < 10f && !coinShapeSpawned)
				{
					coinShapeSpawned = true;
					CoinSpawner coinSpawner = null;
					// Loops until a shape differs from the last one by name, when any shape does.
					bool otherShape = Array.Exists(this.coinShapes, shape => shape.name != this.previousCoinShapeName);
					while (coinSpawner == null)
					{
						coinSpawner = this.coinShapes[UnityEngine.Random.Range(0, this.coinShapes.Length)];
						if (otherShape && this.previousCoinShapeName == coinSpawner.name)
						{
							coinSpawner = null;
						}
					}
					this.previousCoinShapeName = coinSpawner.name;
					foreach (Transform transform in coinSpawner.transform)
					{
						UnityEngine.Object.Instantiate<CoinItem>(The.generateTrack.coinPrefab, coinPos + transform.localPosition, Quaternion.identity);
					}
				}
				if (coinCount < 20)
				{
					// A coin needs height above 2 and at least 4 units from the previous coin;
					// when arcAfterShape is set, coins are placed only on the falling side below
					// the peak; 20 coins at most.
					if (((coinPos.y > 24f && coinVel.y > 0f) || coinPos.y > 2f) && Vector3.Distance(coinPos, prevCoinPos) > 4f && (!arcAfterShape || (arcAfterShape && coinPos.y < arcHeight && coinVel.y < 0f)))
					{
						prevCoinPos = coinPos;
						UnityEngine.Object.Instantiate<CoinItem>(The.generateTrack.coinPrefab, coinPos, Quaternion.identity);
						coinCount++;
					}
				}
				// The sequence ends once the path comes back below height 2 while falling.
				if (coinPos.y < 2f && coinVel.y < 0f)
				{
					active = false;
					break;
				}
			}
			yield return null;
		}
	}

	private void GenerateCloud()
	{
		// Clouds are kept up to 500 ahead of the camera; the early returns leave the trigger
		// unchanged, so the check runs again the next frame.
		if (The.gameCamera.transform.position.z + 500f > this.cloudTrigger)
		{
			if (!this.currentlevel)
			{
				return;
			}
			if (this.currentlevel.clouds == null || this.currentlevel.clouds.Length == 0)
			{
				return;
			}
			Cloud cloud = this.currentlevel.clouds[UnityEngine.Random.Range(0, this.currentlevel.clouds.Length)];
			if (cloud == null)
			{
				return;
			}
			float scale = UnityEngine.Random.Range(0.8f, 1.2f);
			float side = 1f;
			if (UnityEngine.Random.value > 0.5f)
			{
				side = -1f;
			}
			// The integer Range calls give 20 to 39 sideways and 40 to 59 high; a negative side
			// mirrors the cloud through its x scale.
			Cloud spawnedCloud = UnityEngine.Object.Instantiate<Cloud>(cloud, new Vector3(UnityEngine.Random.Range(20, 40) * side, UnityEngine.Random.Range(40, 60), this.cloudTrigger), Quaternion.identity);
			spawnedCloud.transform.SetParent(this.cloudParent);
			spawnedCloud.transform.localScale = new Vector3(side, 1f, 1f) * scale;
			// The spacing to the next cloud is 40 to 69 units.
			this.cloudTrigger += UnityEngine.Random.Range(40, 70);
		}
	}

	/// <summary>
	/// Returns only a vertical offset: InverseLerp clamps the distance to 0..1 (1050 gives 0.5),
	/// and the curve value picks a point between 0 and offset, clamped by Lerp to that range.
	/// </summary>
	public Vector3 GetHorizonAppearPosition(Vector3 globalPos, float offset = -300f, float nearDistance = 100f, float farDistance = 2000f)
	{
		float distance = Mathf.Abs(globalPos.z - The.gameCamera.transform.position.z);
		float t = Mathf.InverseLerp(nearDistance, farDistance, distance);
		float height = Mathf.Lerp(0f, offset, this.objectAppearCurve.Evaluate(t));
		return new Vector3(0f, height, 0f);
	}
}
