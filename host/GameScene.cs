/*
 * Builds the whole "Game" scene in code: Launch registers Build as the builder of that scene and
 * loads it, and Build then makes game logic and content, the camera and background, the track, the
 * player boat and the GUI, in that order. The steps share static state, namely logic, gui, guiRoot
 * and the places dictionary of named transforms, so later steps depend on earlier ones: the levels
 * read logic.shipSkins, and the GUI reads the tutorial and the screens stored in places.
 * References left unset are handed to Fill from SceneKit, sometimes with a function that picks a
 * parent for each field by its name. Object names matter, because the Driver's tap command finds
 * buttons by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The scene "Game", laid out in code as the scene file would hold it: the game's objects with
/// their references, menu screens named as the code looks them up, buttons wired to their
/// handlers, blank placeholder art, and the plainest content the jobs need.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Layer indices; GameLogic receives them as bit masks, so WaterLayer 4 becomes the mask 1
	/// &lt;&lt; 4 = 16 and SolidLayer 8 becomes 256.
	/// </summary>
	public const int WaterLayer = 4;
	public const int SolidLayer = 8;
	public const int BoatLayer = 9;

	/// <summary>
	/// Set by BuildLogic and BuildGui and read by every later step of the same build.
	/// </summary>
	static GameLogic logic;
	static GuiControl gui;
	static Transform guiRoot;
	/// <summary>
	/// Named transforms looked up later in the build: each menu screen under its own name, plus
	/// "hud", "debug" and "tutorial".
	/// </summary>
	static readonly Dictionary<string, Transform> places = new Dictionary<string, Transform>();

	/// <summary>Registers the scene and loads it, as the player does on start.</summary>
	public static void Launch()
	{
		// Only the solid and boat layers get names here; the water layer is used by number alone.
		Physics.layerNames[SolidLayer] = "Solid";
		Physics.layerNames[BoatLayer] = "Boat";
		// The scene is built through PlayerLoop, which calls Build when "Game" is loaded.
		PlayerLoop.RegisterScene("Game", Build);
		Module.InitAndroidCustomAPI();
		PlayerLoop.LoadNow("Game");
	}

	static void Build()
	{
		// Drops transforms from an earlier build so lookups never reach objects of a previous
		// load.
		places.Clear();
		// Order matters: the track's levels read logic.shipSkins, the background needs the camera,
		// and BuildGui reads the tutorial stored by BuildTrack.
		BuildLogic();
		GameCamera camera = BuildCamera();
		Background background = Add<Background>("Background");
		background.cam = camera.GetComponent<Camera>();
		background.skyGradient = Asset<Material>("SkyGradient");
		BuildTrack();
		BuildPlayer();
		BuildGui();
	}

	// ---------------------------------------------------------------- game logic and content

	static void BuildLogic()
	{
		GameObject root = Obj("GameLogic");
		logic = root.AddComponent<GameLogic>();
		logic.waterLayer = 1 << WaterLayer;
		logic.solidLayers = 1 << SolidLayer;
		logic.perfectBoostValues = new[] { 0f, 0.05f, 0.08f, 0.1f };
		logic.placeBonuses = new[] { 100f, 50f, 25f, 10f, 5f };
		// Positions in this array are used elsewhere: 0, 1 and 5 are the regular racers, 2 the
		// boss racer, 3 the special-boat popup's skin, 1 also the test skin and the daily offer,
		// and 4 the three skins set just below; reordering changes all of them.
		logic.shipSkins = new[]
		{
			Boat("Jetski4", "Jetski", 0),
			Boat("Speedboat", "Speedboat", 150),
			Boat("Hovercraft", "Hovercraft", 400, power: BoatPower.Type.CoinMagnet, powerValue: 8),
			Boat("Duck", "Ducky", 0, forMoney: "boat.duck", power: BoatPower.Type.Unsinkable),
			Boat("Sailboat", "Sailboat", 9999, challenge: ChallengeType.Instagram),
			Boat("Yacht", "Yacht", 500, challenge: ChallengeType.PlayDaysInARow, challengeValue: 3)
		};
		logic.instagramSkin = logic.shipSkins[4];
		logic.twitterSkin = logic.shipSkins[4];
		logic.facebookSkin = logic.shipSkins[4];
		// Each tier holds two missions, given as type, target value and reward.
		logic.easyMissions = new[] { Mission(ChallengeType.TotalFlips, 5, 10), Mission(ChallengeType.Jumps, 10, 10) };
		logic.mediumMissions = new[] { Mission(ChallengeType.CoinsOnTrack, 50, 20), Mission(ChallengeType.RampJumps, 3, 20) };
		logic.hardMissions = new[] { Mission(ChallengeType.Wins, 3, 30), Mission(ChallengeType.DoubleFlips, 3, 30) };
		root.AddComponent<Challenges>();
		Sound sound = root.AddComponent<Sound>();
		// The clip arrays are set after Fill, so these counts stand: three flip clips, one upgrade
		// clip and three boost clips.
		Fill(sound);
		sound.flips = Clips("flip", 3);
		sound.upgradeSounds = Clips("upgrade", 1);
		sound.boostStartSounds = Clips("boost", 3);
		Fill(root.AddComponent<ResourceManager>());
		root.AddComponent<Purchaser>();
		root.AddComponent<CurvedWorld>();
		root.AddComponent<KetchappPromotionController>();
	}

	static AudioClip[] Clips(string name, int count)
	{
		// Names are the base plus an index from zero, so Clips("flip", 3) loads flip0, flip1 and
		// flip2.
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			clips[i] = Asset<AudioClip>(name + i);
		}
		return clips;
	}

	static MissionData Mission(ChallengeType type, float value, int reward)
	{
		MissionData mission = ScriptableObject.CreateInstance<MissionData>();
		// The name reads as type and target, such as "TotalFlips 5".
		mission.name = type + " " + value;
		mission.misionType = type;
		mission.challangeCompleteValue = value;
		mission.reward = reward;
		return mission;
	}

	static ShipSkin Boat(string name, string title, int price, string forMoney = null, BoatPower.Type power = BoatPower.Type.None, float powerValue = 1, ChallengeType challenge = ChallengeType.None, double challengeValue = 0)
	{
		// Each skin is a prefab with a box model 1.5 wide, 1 high and 3 long; its front and back
		// anchors sit at the ends, z ±1.5.
		ShipSkin skin = Add<ShipSkin>(name);
		skin.gameObject.AddComponent<Animator>();
		skin.price = price;
		skin.shipTitle = title;
		skin.shipDescription = title;
		// Only boats given a purchase id are sold for real money, and that one id serves both
		// stores; the others get an empty string.
		skin.buyForRealCurrency = forMoney != null;
		skin.androidPurchaseString = forMoney ?? string.Empty;
		skin.iosPurchaseString = skin.androidPurchaseString;
		skin.challengeType = challenge;
		skin.challengeValue = challengeValue;
		// A power entry is added only when a power is named; boats without one get no entry.
		if (power != BoatPower.Type.None)
		{
			skin.powers.Add(new BoatPower { type = power, value = powerValue });
		}
		// The Animator added above is fetched back so the field points at the skin's own
		// component.
		skin.animator = skin.GetComponent<Animator>();
		Add<MeshFilter>("Model", skin.transform).sharedMesh = Box(name, Vector3.zero, new Vector3(1.5f, 1f, 3f));
		// The Model child was created by adding its MeshFilter, so it is found by name to add the
		// renderer beside it.
		skin.transform.Find("Model").gameObject.AddComponent<MeshRenderer>().sharedMaterial = Asset<Material>(name);
		skin.front = Add<Transform>("Front", skin.transform).At(0, 0, 1.5f);
		skin.back = Add<Transform>("Back", skin.transform).At(0, 0, -1.5f);
		skin.frontLeft = Add<Transform>("FrontLeft", skin.transform).At(-0.7f, 0, 1.2f);
		skin.frontRight = Add<Transform>("FrontRight", skin.transform).At(0.7f, 0, 1.2f);
		skin.graphicsCenter = Add<Transform>("GraphicsCenter", skin.transform).At(0, 0.5f, 0);
		// Texture names follow the boat name, so Speedboat uses SpeedboatActive and
		// SpeedboatDisabled.
		skin.activeTexture = Asset<Texture>(name + "Active");
		skin.disabledTexture = Asset<Texture>(name + "Disabled");
		Fill(skin);
		// Fill runs before the skin becomes a prefab, so the prefab carries whatever Fill set.
		return Prefab(skin);
	}

	// ---------------------------------------------------------------- camera

	static GameCamera BuildCamera()
	{
		GameObject go = Obj("Main Camera");
		go.transform.position = new Vector3(0, 5, -10);
		go.transform.rotation = Quaternion.Euler(22, -6, -2);
		// Assigned here so code that asks for the main camera gets this one.
		Camera.main = go.AddComponent<Camera>();
		go.AddComponent<AudioListener>();
		GameCamera camera = go.AddComponent<GameCamera>();
		camera.speedUpCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		camera.levelUpEffect = Effect("LevelUpEffect");
		camera.challengeCompleteEffect = Effect("ChallengeCompleteEffect");
		camera.finishlineEffect = Effect("FinishlineEffect");
		Fill(camera);
		// The three boost effects exist only after Fill, which is why their particle systems are
		// added here.
		foreach (Transform effect in new[] { camera.boostEffect1, camera.boostEffect2, camera.boostEffect3 })
		{
			effect.gameObject.AddComponent<ParticleSystem>();
		}
		return camera;
	}

	static GameEffect Effect(string name, Transform parent = null)
	{
		GameEffect effect = Add<GameEffect>(name, parent);
		effect.particleSystems = new[] { Add<ParticleSystem>("Particles", effect.transform) };
		// Without a parent the effect becomes a prefab; with one it stays in the scene under that
		// parent.
		return parent == null ? Prefab(effect) : effect;
	}

	// ---------------------------------------------------------------- track

	static void BuildTrack()
	{
		GenerateTrack track = Add<GenerateTrack>("Track");
		track.finishBufferLength = 3;
		track.trackParent = Add<Transform>("TrackPieces", track.transform);
		track.cloudParent = Add<Transform>("Clouds", track.transform);
		track.objectAppearCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		track.explosionPrefab = Effect("Explosion");
		track.smokeEffectPrefab = Effect("Smoke");
		// The coin prefab is first built at the scene root, with no parent.
		track.coinPrefab = Prefab(Coin(null, Vector3.zero));
		track.crashedBoatMaterial = Asset<Material>("CrashedBoat");
		// The small ramp is 2 high and 6 wide, the big one 4 high and 8 wide; both are 6 long.
		track.smallRampPrefab = Ramp("SmallRamp", 2f, 6f);
		track.bigRampPrefab = Ramp("BigRamp", 4f, 8f);
		// Pieces shared by several levels are made once, and the same prefab is listed in each
		// level that uses it.
		track.flatPiece = Piece("WaterPiece_Flat", TrackScript.pieceType.Jump);
		track.simpleJump = WavePiece("WaterPiece_Wave", 3f);
		track.finishlinePiece = FinishPiece();
		TrackScript obstacles = ObstaclePiece("WaterPiece_Buoys", -4f, 4f);
		TrackScript ramp = RampPiece("WaterPiece_Ramp", RampSpawner.Type.Small);
		TrackScript bigRamp = RampPiece("WaterPiece_BigRamp", RampSpawner.Type.Big);
		TrackScript coins = CoinPiece("WaterPiece_Coins", 0f);
		// Both normal levels use the same wave, buoys and coins and differ in ramp and sky colour.
		track.normalLevels = new[]
		{
			Level("Lagoon", new Color(0.4f, 0.7f, 1f), new[] { track.simpleJump, obstacles, ramp, coins }),
			Level("Sunset", new Color(1f, 0.6f, 0.4f), new[] { track.simpleJump, obstacles, bigRamp, coins })
		};
		track.bonusLevels = new[] { Level("Bonus", new Color(1f, 0.9f, 0.3f), new[] { track.simpleJump, bigRamp, coins }) };
		// Each full cycle of the levels adds a set of bonus pieces to the pool; these levels add none.
		track.bonusPieces1 = track.bonusPieces2 = track.bonusPieces3 = track.bonusPieces4 = track.bonusPieces5 = track.bonusPieces6 = new TrackScript[0];
		track.coinShapes = new[] { CoinShape("Ring"), CoinShape("Line") };

		RacingControl racing = Add<RacingControl>("RacingControl");
		racing.racerParent = Add<Transform>("Racers", racing.transform);
		racing.racerCount = 4;
		racing.lastSpawnFormFinish = 5;
		// Bots use the same body as the player; only fastSpeed is set here.
		BotBoat bot = BoatBody<BotBoat>("Bot");
		bot.fastSpeed = 16f;
		racing.botPrefab = Prefab(bot.gameObject);

		Tutorial tutorial = Add<Tutorial>("Tutorial");
		// Tutorial pieces pair coins on one side with buoys on the other: coins at x 4 beside
		// buoys at -6, -2 and 0, then coins at x -4 beside buoys at 0, 2 and 6.
		tutorial.tutorialCoinsL = CoinPiece("Tutorial_CoinsL", 4f);
		tutorial.tutorialPieceLeft = ObstaclePiece("Tutorial_BuoysLeft", -6f, -2f, 0f);
		tutorial.tutorialCoinsR = CoinPiece("Tutorial_CoinsR", -4f);
		tutorial.tutorialPieceRight = ObstaclePiece("Tutorial_BuoysRight", 0f, 2f, 6f);
		tutorial.tutorialJump = WavePiece("Tutorial_Wave", 3f);
		tutorial.tutorialJump2 = WavePiece("Tutorial_BigWave", 4f);
		tutorial.tutorialObstacle = ObstaclePiece("Tutorial_Buoys", -5f, 5f);
		tutorial.tutorialRamps = RampPiece("Tutorial_Ramp", RampSpawner.Type.Small);
		// Kept so BuildGui can hand the tutorial its UI, which does not exist yet at this point.
		places["tutorial"] = tutorial.transform;
	}

	static levelData Level(string name, Color sky, TrackScript[] pieces)
	{
		levelData level = ScriptableObject.CreateInstance<levelData>();
		level.name = name;
		level.levelTrackPieces = pieces;
		level.length = 40;
		level.GradientTopColor = sky;
		// The bottom colour is halfway to white; the Lagoon sky (0.4, 0.7, 1) gives (0.7, 0.85,
		// 1).
		level.GradientBotColor = Color.Lerp(sky, Color.white, 0.5f);
		level.waterMaterial = Asset<Material>(name + "Water");
		level.obstacleMaterial = Asset<Material>(name + "Buoy");
		// The shore is a dry piece 100 long with no water surface or mystery box, used as both the
		// environment and the transition of this level.
		TrackScript shore = Piece(name + "_Shore", TrackScript.pieceType.Jump, water: false, length: 100f);
		level.environment = shore;
		level.transition = shore;
		level.dock = Prefab(Add<WaterDock>(name + "_Dock"));
		Cloud cloud = Add<Cloud>(name + "_Cloud");
		cloud.filter = Add<MeshFilter>("Mesh", cloud.transform);
		cloud.randomMeshes = new Mesh[0];
		level.clouds = new[] { Prefab(cloud) };
		// Reads the skins made in BuildLogic, which must already have run.
		level.regularRacers = new[] { logic.shipSkins[0], logic.shipSkins[1], logic.shipSkins[5] };
		level.bossRacer = logic.shipSkins[2];
		// Sets levelData fields by name through reflection, so each string must match a public
		// field exactly, spelling included; a name with no field gives a null FieldInfo and
		// SetValue then throws. Each mesh is a 2-unit box centred 1 up, so it rests on y 0.
		foreach (string mesh in new[] { "barrel", "bigBouy", "pole", "net", "smallTriangleBouy", "smallRoundBouy" })
		{
			typeof(levelData).GetField(mesh).SetValue(level, Box(mesh, new Vector3(0, 1, 0), new Vector3(2, 2, 2)));
		}
		return level;
	}

	/// <summary>A water tile of Var.tileLength, flat unless more is added; its top is at y 0.</summary>
	static TrackScript Piece(string name, TrackScript.pieceType type, bool water = true, float length = -1)
	{
		// Any negative length means the default tile length; shores pass 100.
		if (length < 0)
		{
			length = Var.tileLength;
		}
		TrackScript piece = Add<TrackScript>(name);
		piece.Type = type;
		piece.isWater = water;
		piece.endPoint = Add<Transform>("EndPoint", piece.transform).At(0, 0, length);
		// Dry pieces keep this empty array; water pieces replace it with one box, which CoinPiece
		// and FinishPiece move and so rely on.
		piece.mysteryBoxes = new MysteryBox[0];
		if (water)
		{
			GameObject surface = Obj("Water", piece.transform);
			surface.layer = WaterLayer;
			surface.isStatic = true;
			piece.meshCollider = surface.AddComponent<MeshCollider>();
			// The slab is 60 wide, 1 thick and as long as the piece, centred at y -0.5 and z
			// length / 2, so its top is at y 0 and it runs from z 0 to the end point.
			piece.meshCollider.sharedMesh = Box("Water", new Vector3(0, -0.5f, length / 2), new Vector3(60, 1, length));
			surface.AddComponent<MeshFilter>().sharedMesh = piece.meshCollider.sharedMesh;
			piece.rend = surface.AddComponent<MeshRenderer>();
			// The box floats 1 above the water, 2 short of the piece's end.
			piece.mysteryBoxes = new[] { MysteryBox(piece.transform, new Vector3(0, 1, length - 2)) };
		}
		return Prefab(piece);
	}

	/// <summary>A wave that rises in steps to its crest and drops behind it, raised as the player
	/// nears.</summary>
	static TrackScript WavePiece(string name, float height)
	{
		// Built on a water piece because the steps hang under its water surface object.
		TrackScript piece = Piece(name, TrackScript.pieceType.Jump);
		piece.raiseWave = true;
		piece.buffersNeeded = 1;
		const int steps = 8;
		for (int i = 0; i < steps; i++)
		{
			// Step i is height × (i + 1) / 8 high, so height 3 gives 0.375 up to 3. Each step is
			// 1.5 deep from z 6, so the wave climbs from z 6 to its crest ending at z 18, then
			// falls straight to the flat water behind.
			float h = height * (i + 1) / steps;
			BoxCollider step = Add<BoxCollider>("Wave" + i, piece.meshCollider.transform);
			// Steps are on the water layer, so the boat meets them as water rather than as solid
			// obstacles.
			step.gameObject.layer = WaterLayer;
			// Centred at half height, so every step stands on y 0.
			step.center = new Vector3(0, h / 2, 6 + i * 1.5f + 0.75f);
			step.size = new Vector3(60, h, 1.5f);
		}
		return piece;
	}

	static TrackScript ObstaclePiece(string name, params float[] xs)
	{
		// One buoy is placed at z 14 for each x given, so the call with -4 and 4 makes two.
		TrackScript piece = Piece(name, TrackScript.pieceType.Obstacle);
		piece.buffersNeeded = 1;
		foreach (float x in xs)
		{
			Obstacle obstacle = Add<Obstacle>("Obstacle", piece.transform).At(x, 0, 14);
			// The buoy is made at the scene root, put on the solid layer that GameLogic's solid
			// mask covers, and turned into the prefab the obstacle refers to.
			GameObject buoy = Obj("Big Buoy 1");
			buoy.layer = SolidLayer;
			BoxCollider box = buoy.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 1, 0);
			// Collider and mesh share the same 2 × 3 × 2 box centred 1 above the obstacle.
			box.size = new Vector3(2, 3, 2);
			buoy.AddComponent<MeshFilter>().sharedMesh = Box("Buoy", new Vector3(0, 1, 0), new Vector3(2, 3, 2));
			buoy.AddComponent<MeshRenderer>();
			buoy.AddComponent<Animator>();
			obstacle.obstacleObject = Prefab(buoy);
		}
		return piece;
	}

	static TrackScript RampPiece(string name, RampSpawner.Type type)
	{
		TrackScript piece = Piece(name, TrackScript.pieceType.Jump);
		// Ramp pieces ask for two buffers, where waves and buoys ask for one.
		piece.buffersNeeded = 2;
		// The spawner sits at z 8 and carries the ramp type; a coin at z 4, 1 up, leads into it.
		piece.rampSpawnPoint = Add<RampSpawner>("RampSpawner", piece.transform).At(0, 0, 8).transform;
		piece.rampSpawnPoint.GetComponent<RampSpawner>().type = type;
		Coin(piece.transform, new Vector3(0, 1, 4));
		return piece;
	}

	static JumpRamp Ramp(string name, float height, float width)
	{
		JumpRamp ramp = Add<JumpRamp>(name);
		// Mesh and trigger share one box from z 0 to 6, as wide and high as given; being a
		// trigger, the ramp is passed through, not struck.
		ramp.gameObject.AddComponent<MeshFilter>().sharedMesh = Box(name, new Vector3(0, height / 2, 3), new Vector3(width, height, 6));
		ramp.gameObject.AddComponent<MeshRenderer>();
		BoxCollider trigger = ramp.gameObject.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.center = new Vector3(0, height / 2, 3);
		trigger.size = new Vector3(width, height, 6);
		ramp.direction = Add<Transform>("Direction", ramp.transform);
		// Pitched 35 degrees about the x axis; in Unity's rotation a negative angle tilts the
		// forward axis upward.
		ramp.direction.localRotation = Quaternion.Euler(-35, 0, 0);
		// The end point is the top of the far edge.
		ramp.endPoint = Add<Transform>("EndPoint", ramp.transform).At(0, height, 6);
		ramp.arrows = new MeshRenderer[0];
		return Prefab(ramp);
	}

	static TrackScript CoinPiece(string name, float x)
	{
		TrackScript piece = Piece(name, TrackScript.pieceType.Jump);
		// Five coins 5 apart at z 4, 9, 14, 19 and 24, all at the given x and 1 up.
		for (int i = 0; i < 5; i++)
		{
			Coin(piece.transform, new Vector3(x, 1, 4 + i * 5));
		}
		// The piece's one mystery box is moved past the last coin to z 26, in the same lane.
		piece.mysteryBoxes[0].transform.localPosition = new Vector3(x, 1, 26);
		return piece;
	}

	static MysteryBox MysteryBox(Transform piece, Vector3 position)
	{
		MysteryBox box = Add<MysteryBox>("MysteryBox", piece);
		box.transform.localPosition = position;
		box.radius = 2f;
		// Each box gets its own empty Box prefab and its own collect-effect prefab.
		box.boxObject = Prefab(Obj("Box"));
		box.collectEffect = Effect("LuckyFindEffect");
		return box;
	}

	static CoinItem Coin(Transform parent, Vector3 position)
	{
		// With a null parent the coin is made at the scene root, as for the track's coin prefab.
		CoinItem coin = Add<CoinItem>("Coin", parent);
		coin.transform.localPosition = position;
		coin.radius = 1.5f;
		coin.graphicsHolder = Add<Transform>("Graphics", coin.transform);
		coin.collectEffect = Effect("CoinCollectEffect");
		return coin;
	}

	static CoinSpawner CoinShape(string name)
	{
		CoinSpawner shape = Add<CoinSpawner>(name);
		for (int i = 0; i < 6; i++)
		{
			// Six spots 3 from the centre at angles of 0 to 5 radians; spot 0 is at (0, 3, 0).
			// Five radians is short of a full turn, so the spots do not close the circle evenly.
			Add<Transform>("Spot" + i, shape.transform).At(Mathf.Sin(i) * 3, Mathf.Cos(i) * 3, 0);
		}
		return Prefab(shape);
	}

	static TrackScript FinishPiece()
	{
		TrackScript piece = Piece("WaterPiece_Finishline", TrackScript.pieceType.Finishline);
		// The finish line stands at z 14 with its pass effects inactive; the mystery box then
		// moves past it to z 22.
		FinishLine finish = Add<FinishLine>("FinishLine", piece.transform).At(0, 0, 14);
		finish.passEffects = Obj("PassEffects", finish.transform, false);
		piece.finishSpawnPoint = finish.transform;
		piece.mysteryBoxes[0].transform.localPosition = new Vector3(0, 1, 22);
		return piece;
	}

	// ---------------------------------------------------------------- boats

	/// <summary>A boat body: rigidbody, capsule and the transforms Pawn drives.</summary>
	static T BoatBody<T>(string name) where T : Pawn
	{
		GameObject go = Obj(name);
		go.layer = BoatLayer;
		Rigidbody rb = go.AddComponent<Rigidbody>();
		// Rotation about y and z is frozen, so the body can only pitch about x, as in flips.
		rb.mass = 0.05f;
		rb.angularDrag = 2f;
		rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		// Direction 2 is the z axis; radius 0.6 and height 3 match the front and back anchors at z
		// ±1.5.
		capsule.direction = 2;
		capsule.radius = 0.6f;
		capsule.height = 3f;
		capsule.center = new Vector3(0, 0.5f, 0);
		go.AddComponent<AudioSource>();
		go.AddComponent<GameSound>();
		// The pawn is added after the rigidbody, capsule and audio parts, and its fields are then
		// pointed at them.
		T pawn = go.AddComponent<T>();
		pawn.rb = rb;
		pawn.capsuleCollider = capsule;
		pawn.graphicsHolder = Add<Transform>("Graphics", go.transform);
		pawn.contents = Add<Transform>("Contents", pawn.graphicsHolder);
		pawn.front = Add<Transform>("Front", go.transform).At(0, 0, 1.5f);
		pawn.back = Add<Transform>("Back", go.transform).At(0, 0, -1.5f);
		pawn.localParticleSpace = Add<Transform>("LocalParticles", go.transform);
		pawn.perfectParticles = Add<ParticleSystem>("PerfectParticles", pawn.localParticleSpace);
		pawn.sinkingParticles = Add<ParticleSystem>("SinkingParticles", go.transform);
		pawn.bigSplashPrefab = Effect("BigSplash");
		pawn.unsinkParticlesPrefab = Effect("UnsinkSplash");
		pawn.perfectSplashPrefab = Effect("PerfectSplash");
		pawn.crown = Obj("Crown", pawn.graphicsHolder);
		return pawn;
	}

	static void BuildPlayer()
	{
		PlayerControl player = BoatBody<PlayerControl>("Player");
		// Starts 0.5 above the water surface, whose top is at y 0.
		player.transform.position = new Vector3(0, 0.5f, 0);
		player.midAirSource = Add<GameSound>("MidAirSound", player.transform);
		player.midAirSource.source = player.midAirSource.gameObject.AddComponent<AudioSource>();
		player.pullbackCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	}

	// ---------------------------------------------------------------- GUI

	static void BuildGui()
	{
		// The root carries the Canvas and GuiControl; every screen and UI object below hangs from
		// it through guiRoot.
		GameObject root = new GameObject("GUI", typeof(RectTransform));
		guiRoot = root.transform;
		root.AddComponent<Canvas>();
		gui = root.AddComponent<GuiControl>();
		gui.mainCanvas = root.GetComponent<Canvas>();
		places["hud"] = UiObj("Hud", guiRoot).transform;

		// Only the main, in-game and game-over screens get autoOrder; every screen starts inactive
		// and is stored in places under its name.
		MainMenu main = MakeScreen<MainMenu>("MainScreen", true);
		MenuScreen inGame = MakeScreen<MenuScreen>("InGame", true);
		MenuScreen gameOver = MakeScreen<MenuScreen>("GameOver", true);
		MakeScreen<StoreScreen>("Store");
		MakeScreen<ShopMenu>("Shop");
		MakeScreen<MissionScreen>("MissionScreen");
		MakeScreen<OptionsMenu>("Options");
		MakeScreen<LuckyFindScreen>("LuckyFind");
		MakeScreen<MenuScreen>("ChallengeCompletePopup");
		MakeScreen<DuckyPopup>("SpecialBoatPopup");
		MakeScreen<RateUs>("RateUs");
		foreach (string popup in new[] { "IntegrationLoading", "ErrorPopup", "ExitPopup", "RevivePopup", "PowerUpPopup", "OfflineCoins" })
		{
			MakeScreen<MenuScreen>(popup);
		}

		// The special-boat popup offers skin 3.
		places["SpecialBoatPopup"].GetComponent<DuckyPopup>().duckySkin = logic.shipSkins[3];
		BuildMenus(main);
		gui.testSkin = logic.shipSkins[1];
		// The loading screen starts hidden; its bar sits in a 600 × 40 back panel at the screen
		// centre.
		gui.loadingScreen = UiObj("LoadingScreen", guiRoot, false);
		gui.loadingScreen.AddComponent<CanvasGroup>();
		RectTransform barBack = (RectTransform)UiObj("LoadingBarBack", gui.loadingScreen.transform).transform;
		barBack.anchorMin = barBack.anchorMax = new Vector2(0.5f, 0.5f);
		barBack.sizeDelta = new Vector2(600, 40);
		gui.loadingBar = (RectTransform)UiObj("loadingBar", barBack).transform;
		gui.debugMenu = UiObj("DebugMenu", guiRoot, false);
		places["debug"] = gui.debugMenu.transform;
		gui.debugConsole = UiObj("DebugConsole", guiRoot, false);
		gui.tutorialUI = UiObj("TutorialUI", guiRoot);
		gui.interactivityBlocker = UiObj("InteractivityBlocker", guiRoot);
		gui.currencyParticle = Prefab(Add<CurrencyParticle>("CurrencyParticle", guiRoot));
		Fill(gui.currencyParticle);

		// These game-over holders must exist before Fill(gui, GuiPlace), because GuiPlace reads
		// them back as parents for the parts listed in gameOverParts.
		foreach (string holder in new[] { "gameOverFirstPlaceHolder", "gameOverPlaceHolder", "gameOverCrashedHolder", "gameOverBuyBoatButton", "gameOverTryBoatButton", "gameOverGemsForAdsButton", "gameOverGemsForFollowButton" })
		{
			typeof(GuiControl).GetField(holder).SetValue(gui, Obj(holder, places["GameOver"]));
		}
		gui.GameOverDoubleButton = Add<Button>("GameOverDoubleButton", places["GameOver"]);
		gui.gameOverRemoveAdsButton = Add<Button>("gameOverRemoveAdsButton", places["GameOver"]);
		// Fill sets GuiControl's remaining references, placing each where GuiPlace says; the lines
		// after it, and the debug sliders, rely on references set here.
		Fill(gui, GuiPlace);
		gui.gameOverTwitterButton.gameObject.SetActive(false);
		BuildDebugMenu();
		gui.perfectText.gameObject.AddComponent<CanvasGroup>();
		gui.racePositionText.gameObject.AddComponent<Animator>();
		gui.levelUpEffect.particleSystems = new[] { Add<ParticleSystem>("Particles", gui.levelUpEffect.transform) };

		// The tutorial from BuildTrack gets its UI here, since the UI did not exist when it was
		// made; every remaining field goes under the tutorial UI.
		Tutorial tutorial = places["tutorial"].GetComponent<Tutorial>();
		tutorial.tutorialObject = gui.tutorialUI;
		tutorial.tutorialText = Label("tutorialText", gui.tutorialUI.transform, "HOLD TO SPEED UP");
		tutorial.tutorialText.gameObject.AddComponent<CanvasGroup>();
		Fill(tutorial, name => gui.tutorialUI.transform);

		// The offline bonus lives on the GUI root; its buttons and remaining fields go on the
		// OfflineCoins popup, and its double button calls GuiControl, not the bonus.
		OfflineBonus offline = root.AddComponent<OfflineBonus>();
		offline.doublePointsButton = On(Obj("doublePointsButton", places["OfflineCoins"]), gui, "OfflineDoubleButton");
		On(Obj("OfflineCollectButton", places["OfflineCoins"]), offline, "ClosePopup");
		Fill(offline, name => places["OfflineCoins"]);
		// Includes inactive screens, so every screen is filled.
		foreach (MenuScreen screen in guiRoot.GetComponentsInChildren<MenuScreen>(true))
		{
			Fill(screen);
		}
		// Runs after the screens are filled, because it uses fields those fills set, such as
		// LuckyFind's double button and RateUs's cancel button.
		BuildGameOver();
		MissionScreen missions = places["MissionScreen"].GetComponent<MissionScreen>();
		On(missions.closeButton.gameObject, gui, "CloseChallengeCompletePopup", false);
		On(missions.backButton.gameObject, missions, "Back");
	}

	static T ScreenOf<T>(string name) where T : MenuScreen
	{
		// The dictionary throws KeyNotFoundException for a screen not yet made, so this is only
		// used after MakeScreen has run for that name.
		return places[name].GetComponent<T>();
	}

	/// <summary>The menus' own buttons and content; what is left empty is filled afterwards.</summary>
	static void BuildMenus(MainMenu main)
	{
		// Called once every screen exists, since it finds them through places.
		Purchaser purchaser = logic.GetComponent<Purchaser>();
		ShopMenu shop = ScreenOf<ShopMenu>("Shop");
		StoreScreen store = ScreenOf<StoreScreen>("Store");
		OptionsMenu options = ScreenOf<OptionsMenu>("Options");
		MissionScreen missions = ScreenOf<MissionScreen>("MissionScreen");

		List<UpgradeButton> upgrades = new List<UpgradeButton>();
		// Each upgrade button passes itself to BuyUpgrade, and its free-ad graphics start hidden.
		foreach (UpgradeType type in new[] { UpgradeType.Earnings, UpgradeType.FlipBoost, UpgradeType.OfflineEarnings })
		{
			GameObject go = Obj("Upgrade" + type, main.transform);
			go.AddComponent<Animator>();
			UpgradeButton upgrade = go.AddComponent<UpgradeButton>();
			upgrade.type = type;
			On(go, gui, "BuyUpgrade", upgrade);
			Fill(upgrade);
			upgrade.freeAdGraphics.SetActive(false);
			upgrades.Add(upgrade);
		}
		main.upgradeButtons = upgrades.ToArray();
		// The object names given here are the names the tap command uses.
		On(Obj("ShopButton", main.transform), shop, "Open");
		On(Obj("StoreButton", main.transform), store, "Open");
		On(Obj("MissionsButton", main.transform), missions, "Open");
		On(Obj("OptionsButton", main.transform), options, "Open");
		On(Obj("LeaderboardButton", main.transform), gui, "GoogleLeaderboards");
		On(Obj("LoginButton", main.transform), gui, "GoogleLogin");

		shop.button = On(Obj("BuyButton", shop.transform), shop, "MainButton");
		shop.tryButton = On(Obj("TryButton", shop.transform), shop, "TryBoatSelected").gameObject;
		shop.playButton = On(Obj("PlayButton", shop.transform), shop, "SelectBoatToPlay").gameObject;
		On(Obj("ShopCloseButton", shop.transform), gui, "CloseShopButton");
		List<ShopMenu.PowerIcon> icons = new List<ShopMenu.PowerIcon>();
		// Every BoatPower.Type, None included, gets an icon sprite named after it, such as
		// CoinMagnetIcon.
		foreach (BoatPower.Type type in System.Enum.GetValues(typeof(BoatPower.Type)))
		{
			icons.Add(new ShopMenu.PowerIcon { powerType = type, icon = Asset<Sprite>(type + "Icon") });
		}
		shop.powerIcons = icons.ToArray();
		Fill(shop);
		shop.skinTemplate.gameObject.AddComponent<CanvasGroup>();
		shop.skinTemplate.buyEffect.gameObject.SetActive(false);

		// Three gem packs, the large one also giving 2000 coins; remove-ads uses Purchaser's
		// consumable id and gives 50 gems.
		store.regularOffers = new[] { Offer("gems.small", 0, 100), Offer("gems.medium", 0, 350), Offer("gems.large", 2000, 1200) };
		store.removeAdsOffer = Offer(Purchaser.androidConsumable, 0, 50);
		store.removeAdsOffer.removeAds = true;
		// The one daily offer carries skin 1; both extra daily slots are empty.
		store.dailyOffers = new[] { Offer("daily.speedboat", 0, 0) };
		store.dailyOffers[0].skin = logic.shipSkins[1];
		store.dailyOffersSlot1 = new OfferData[0];
		store.dailyOffersSlot2 = new OfferData[0];
		List<StoreScreen.CardBackground> backgrounds = new List<StoreScreen.CardBackground>();
		// Each CardColorType gets a background and a border sprite named after it.
		foreach (CardColorType color in System.Enum.GetValues(typeof(CardColorType)))
		{
			backgrounds.Add(new StoreScreen.CardBackground { color = color, backgroundSprite = Asset<Sprite>(color + "Card"), borderSprite = Asset<Sprite>(color + "Border") });
		}
		store.cardBackgrounds = backgrounds.ToArray();
		// Closing the store opens the main menu rather than going back.
		On(Obj("StoreCloseButton", store.transform), main, "Open");
		StoreCard card = Add<StoreCard>("storeCardTemplate", store.transform);
		store.storeCardTemplate = card;
		// The holders, button holder and the two buttons are made before Fill(card, CardPlace),
		// because CardPlace returns them as parents.
		foreach (string part in new[] { "gemsRewardHolder", "coinsRewardHolder", "timerHolder" })
		{
			typeof(StoreCard).GetField(part).SetValue(card, Obj(part, card.transform));
		}
		card.buttonHolder = (RectTransform)Obj("buttonHolder", card.transform).transform;
		card.normalBuyButton = Add<Button>("normalBuyButton", card.transform);
		card.buyWithGemsButton = Add<Button>("buyWithGemsButton", card.transform);
		Fill(card, CardPlace);
		Fill(store);
		store.pageIconTemplate.gameObject.SetActive(false);
		// The template card is hidden once filled; three coin piles and three gem piles are added
		// afterwards.
		card.gameObject.SetActive(false);
		card.coinPiles = new[] { Obj("CoinPile0", card.transform), Obj("CoinPile1", card.transform), Obj("CoinPile2", card.transform) };
		card.gemPiles = new[] { Obj("GemPile0", card.transform), Obj("GemPile1", card.transform), Obj("GemPile2", card.transform) };
		// All five buy buttons call the card's Buy; the free, watch-ad and invisible buttons come
		// from Fill.
		foreach (Button buy in new[] { card.normalBuyButton, card.freeButton, card.watchAdButton, card.buyWithGemsButton, card.invisibleBuyButton })
		{
			On(buy.gameObject, card, "Buy");
		}

		options.sensitivitySlider = Add<Slider>("sensitivitySlider", options.transform);
		// The sensitivity slider runs from 1000 to 6000 and reports to SetSensitivity.
		options.sensitivitySlider.minValue = 1000;
		options.sensitivitySlider.maxValue = 6000;
		options.sensitivitySlider.onValueChanged.AddPersistentListener(options, "SetSensitivity");
		options.soundButton = On(Obj("soundButton", options.transform), options, "SoundButton");
		options.vibrationButton = On(Obj("vibrationButton", options.transform), options, "VibrateButton");
		// Remove-ads calls the purchaser, not the options menu.
		options.removeAdsButton = On(Obj("removeAdsButton", options.transform), purchaser, "BuyConsumable");
		On(Obj("ResetProgressButton", options.transform), gui, "ResetProgress");
		On(Obj("BackButton", options.transform), options, "Back");

		// Popup buttons; the challenge popup's equip and close buttons both call CloseBoatPopup,
		// with true and false.
		On(Obj("QuitButton", places["ExitPopup"]), gui, "CloseGame");
		On(Obj("CancelButton", places["ExitPopup"]), gui, "CancelQuit");
		On(Obj("OkButton", places["ErrorPopup"]), purchaser, "CloseErrorPopup");
		On(Obj("EquipButton", places["ChallengeCompletePopup"]), gui, "CloseBoatPopup", true);
		On(Obj("ChallengeCloseButton", places["ChallengeCompletePopup"]), gui, "CloseBoatPopup", false);
		On(Obj("PowerUpCloseButton", places["PowerUpPopup"]), gui, "CloseUnsinkablePopup");
	}

	/// <summary>Where a store card's parts sit: the texts inside the holder or button they belong to.</summary>
	static Transform CardPlace(string field)
	{
		// Found through the store screen, so this works only once the template is assigned there.
		StoreCard card = places["Store"].GetComponent<StoreScreen>().storeCardTemplate;
		// Texts go inside the holder or button they label: priceText into the button holder, both
		// gem price parts into the gem buy button, everything else onto the card itself.
		switch (field)
		{
			case "gemsRewardText":
				return card.gemsRewardHolder.transform;
			case "coinsRewardText":
				return card.coinsRewardHolder.transform;
			case "timerText":
				return card.timerHolder.transform;
			case "priceText":
				return card.buttonHolder;
			case "gemsPriceText":
			case "gemIconImage":
				return card.buyWithGemsButton.transform;
			default:
				return card.transform;
		}
	}

	static OfferData Offer(string id, int coins, int gems)
	{
		OfferData offer = ScriptableObject.CreateInstance<OfferData>();
		// One id serves as the name and for both stores, and every offer is consumable.
		offer.name = id;
		offer.purchaseIdAndroid = id;
		offer.purchaseIdIos = id;
		offer.coins = coins;
		offer.gems = gems;
		offer.consumable = true;
		return offer;
	}

	/// <summary>Makes the object a button that calls the named method of target.</summary>
	static Button On(GameObject go, Object target, string method, object arg = null)
	{
		// An existing Button or Image is reused, so calling On on an object that already has them
		// adds no second one.
		Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		if (go.GetComponent<Image>() == null)
		{
			go.AddComponent<Image>();
		}
		// The optional arg is passed on to Wire; callers use it for the upgrade button itself, a
		// star index or a true or false flag.
		Wire(button, target, method, arg);
		return button;
	}

	static void BuildGameOver()
	{
		// gameOverTutorialHolder and GameOverRemoveAdsPurchased start hidden; the second sits
		// under the remove-ads button, as gameOverParts lists.
		gui.gameOverTutorialHolder.SetActive(false);
		gui.GameOverRemoveAdsPurchased.SetActive(false);
		Purchaser purchaser = logic.GetComponent<Purchaser>();
		On(gui.GameOverPointsButton.gameObject, gui, "CollectPoints", false);
		On(gui.GameOverDoubleButton.gameObject, gui, "DoubleCoinsButton");
		On(gui.gameOverRemoveAdsButton.gameObject, purchaser, "BuyConsumable");
		// The game-over try button calls the shop's TryBoatSelected, the same method as the shop's
		// own try button.
		On(gui.gameOverTryBoatButton, places["Shop"].GetComponent<ShopMenu>(), "TryBoatSelected");
		On(gui.gameOverBuyBoatButton, gui, "BuyBoatButton");
		On(gui.gameOverGemsForAdsButton, gui, "GemsForAdButton");
		On(gui.gameOverGemsForFollowButton, gui, "GemsForFollow");
		On(gui.gameOverDuckyButton, gui, "DuckyButton");
		On(gui.freeUpgradeButton, gui, "FreeUpgradeButton");
		On(gui.gameOverLeaderboardsButton.gameObject, gui, "GoogleLeaderboards");
		On(Obj("ReviveButton", places["RevivePopup"]), gui, "ReviveButton");
		On(Obj("NoThanksButton", places["RevivePopup"]), gui, "CancelRevive");
		LuckyFindScreen luckyFind = places["LuckyFind"].GetComponent<LuckyFindScreen>();
		// Starting rewards: 20 of the second currency and 100 coins.
		luckyFind.startingRewards = new[] { new LuckyFindReward { type = RewardType.secondCurrency, amount = 20 }, new LuckyFindReward { type = RewardType.coins, amount = 100 } };
		On(Obj("OpenBoxButton", luckyFind.transform), luckyFind, "OpenBox");
		On(Obj("CollectButton", luckyFind.transform), luckyFind, "Collect");
		On(luckyFind.doubleBtn, gui, "LuckyFindDoubleButton");
		DuckyPopup special = places["SpecialBoatPopup"].GetComponent<DuckyPopup>();
		On(Obj("BuyButton", special.transform), gui, "SpecialBoatBuyButton");
		On(Obj("SpecialBoatCloseButton", special.transform), special, "ClosePopup");
		RateUs rateUs = places["RateUs"].GetComponent<RateUs>();
		// Five stars named Star1 to Star5; each passes its index 0 to 4 to StarButton and keeps
		// its image and a new animator.
		rateUs.stars = new RateUs.Star[5];
		for (int i = 0; i < rateUs.stars.Length; i++)
		{
			Button star = On(Obj("Star" + (i + 1), rateUs.transform), rateUs, "StarButton", i);
			rateUs.stars[i] = new RateUs.Star { icon = star.GetComponent<Image>(), animator = star.gameObject.AddComponent<Animator>() };
		}
		// The rate button sits under postRateBottom, which starts hidden, so it can only be tapped
		// once that part is shown.
		rateUs.postRateBottom.SetActive(false);
		On(Obj("RateButton", rateUs.postRateBottom.transform), rateUs, "RateButton");
		// Renamed so the tap command finds it as LaterButton.
		rateUs.cancelButton.gameObject.name = "LaterButton";
		On(rateUs.cancelButton.gameObject, rateUs, "Back");
	}

	static T MakeScreen<T>(string name, bool autoOrder = false) where T : MenuScreen
	{
		// Screens start inactive, so the Driver's show and tap miss them until the game opens
		// them.
		GameObject go = UiObj(name, guiRoot, false);
		go.AddComponent<CanvasGroup>();
		go.AddComponent<Animator>();
		T screen = go.AddComponent<T>();
		screen.autoOrder = autoOrder;
		screen.anim = go.GetComponent<Animator>();
		screen.canvasGroup = go.GetComponent<CanvasGroup>();
		places[name] = go.transform;
		return screen;
	}

	/// <summary>Where each of GuiControl's own references sits: on the screen it belongs to.</summary>
	static Transform GuiPlace(string field)
	{
		// Group lookups compare exact names; the rules below compare lower-case names.
		string f = field.ToLowerInvariant();
		foreach (string[] group in gameOverParts)
		{
			// IndexOf > 0 matches only a part, never a group's first entry, so a holder itself
			// falls through to the game-over rule. For "gameOverBuyCost" the first entry is
			// gameOverBuyBoatButton, whose transform is returned.
			if (System.Array.IndexOf(group, field) > 0)
			{
				object parent = typeof(GuiControl).GetField(group[0]).GetValue(gui);
				// Holders are GameObjects, while GameOverDoubleButton and gameOverRemoveAdsButton
				// are Buttons, hence both cases.
				return parent is GameObject go ? go.transform : ((Component)parent).transform;
			}
		}
		// doubleButtonShine is also in a group, which is checked first, so it lands under the
		// double button rather than here.
		if (f.StartsWith("gameover") || f == "freeupgradebutton" || f == "doublebuttonshine" || f == "ketchappsquarepoint")
		{
			return places["GameOver"];
		}
		if (f.StartsWith("debug") || f == "disableadstoggle" || f == "gdprstate")
		{
			// debugconsloetext goes to the debug console; every other debug field goes to the
			// debug menu.
			return f == "debugconsloetext" ? gui.debugConsole.transform : places["debug"];
		}
		if (f == "revivebar")
		{
			return places["RevivePopup"];
		}
		if (f == "challangecompleteshippos")
		{
			return places["ChallengeCompletePopup"];
		}
		if (f == "integrationblockertext")
		{
			return places["IntegrationLoading"];
		}
		if (f == "errortext")
		{
			return places["ErrorPopup"];
		}
		if (f == "offlinecoinspermh" || f == "offlinecoinsperh")
		{
			return places["MainScreen"];
		}
		if (f == "perfecttext" || f == "racepositiontext" || f.StartsWith("distance") || f == "bestpositionrect" || f == "progressbaranimator" || f == "coinaddeffect" || f == "followpopup" || f == "followpopuptext")
		{
			return places["InGame"];
		}
		// Any field no rule names goes on the hud.
		return places["hud"];
	}

	/// <summary>The game-over screen's parts that sit inside another: the parent first.</summary>
	static readonly string[][] gameOverParts =
	{
		new[] { "gameOverFirstPlaceHolder", "GameOverFirstPlaceDesc" },
		new[] { "gameOverPlaceHolder", "GameOverSimplePlaceDesc" },
		new[] { "gameOverCrashedHolder", "gameOverCrashDesc" },
		new[] { "gameOverBuyBoatButton", "gameOverBuyCost", "gameOverBuyBoatName", "gameOverBuyButtonGraphicsHolder", "GameOverBuyDiamondIcon", "gameOverBuyBoatShine" },
		new[] { "gameOverTryBoatButton", "gameOverTryBoatName", "gameOverTryButtonGraphicsHolder" },
		new[] { "gameOverGemsForAdsButton", "gameOverGemsForAdText", "gameOverGemsForAdsGem" },
		new[] { "gameOverGemsForFollowButton", "gameOverGemsForFollowText", "gameOverGemsForFollowGem", "gameOverFollowNetworkImage", "gameOverFollowCompanyImage" },
		new[] { "GameOverDoubleButton", "GameOverDoubleText", "gameOverDoubleCoinIcon", "GameOverDoubleShine", "doubleButtonShine", "gameOverDoubleCoinStart" },
		new[] { "gameOverRemoveAdsButton", "GameOverRemoveAdsShine", "GameOverRemoveAdsPurchased" }
	};

	/// <summary>The debug menu of a development build: sliders, cheat toggles and cheat buttons.</summary>
	static void BuildDebugMenu()
	{
		// The three arrays are parallel: slider i gets max[i] and calls setters[i], so an entry
		// added to one must go at the same position in the others. sliders[0] runs 0 to 10000 and
		// calls SetSensitivity.
		Slider[] sliders = { gui.debugSensitivitySlider, gui.debugAirSensitivitySlider, gui.debugMaxAngleSlider, gui.debugDragSlider, gui.debugSpeedMultiplierSlider, gui.debugMinSpeedSlider, gui.debugAccelerationSlider, gui.debugBoostSlider, gui.debugTutorialSlowdownSlider, gui.debugJumpMultiplierSlider };
		string[] setters = { "SetSensitivity", "SetAirSensitivity", "SetMaxAngle", "SetDrag", "SetSpeedMultiplier", "SetMinSpeed", "SetAcceleration", "SetBoost", "SetSlowdown", "SetJumpBoost" };
		float[] max = { 10000, 5000, 90, 10, 5, 50, 100, 50, 10, 5 };
		for (int i = 0; i < sliders.Length; i++)
		{
			// Index 8, the tutorial slowdown slider, is the only one that can go negative, down to
			// -10.
			sliders[i].minValue = i == 8 ? -10 : 0;
			sliders[i].maxValue = max[i];
			sliders[i].onValueChanged.AddPersistentListener(gui, setters[i]);
		}
		Transform menu = gui.debugMenu.transform;
		gui.disableAdsToggle.onValueChanged.AddPersistentListener(gui, "ToggleAds");
		// These two toggles are made here; the ads toggle comes from Fill(gui, GuiPlace).
		Add<Toggle>("GodmodeToggle", menu).onValueChanged.AddPersistentListener(gui, "ToggleGodmodeCheat");
		Add<Toggle>("AlwaysPerfectToggle", menu).onValueChanged.AddPersistentListener(gui, "TogglePerfectCheat");
		// Each cheat button is named after the GuiControl method it calls, so tap AddCoinsCheat
		// calls AddCoinsCheat.
		foreach (string cheat in new[] { "AddCoinsCheat", "AddSecondCurrencyCheat", "AddAllShips", "DebugSkipLevel", "ToggleDebugConsole", "ClearDebugConsole", "ShowMediationSuite", "TestBuyButton", "KetchappSquareFetch", "UnsinkablePopupButton" })
		{
			On(Obj(cheat, menu), gui, cheat);
		}
	}
}
