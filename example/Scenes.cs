// The two scenes the example registers, built from the game's components with their fields wired as a scene file holds them.
using System;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Level also names two objects: the LevelSelect object that Program finds with GameObject.Find
	/// in the stage-select scene, and the level's root under Level Scene.
	/// </summary>
	public const string StageSelect = "Stage 1";
	public const string Level = "Level 1-1";

	/// <summary>
	/// Each builder goes with its scene name and index; when run, the builder is what creates every
	/// object of that scene.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(StageSelect, 0, BuildStageSelect);
		Engine.RegisterScene(Level, 1, BuildLevel);
	}

	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (Type component in components)
		{
			go.AddComponent(component);
		}
		return go;
	}

	public static tk2dTextMesh Text(string name, Transform parent)
	{
		return Make(name, parent, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
	}

	/// <summary>
	/// Each clip lasts one second with WrapMode.Default, so it takes the Animation's own wrap mode;
	/// the first clip added also becomes the default that Play() with no name starts.
	/// </summary>
	public static Animation Clip(GameObject go, params string[] names)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = 1f;
			animation.AddClip(clip, name);
			if (animation.clip == null)
			{
				animation.clip = clip;
			}
		}
		return animation;
	}

	/// <summary>
	/// Clip 0 loops and every later clip plays once; 6 frames at 12 fps make each clip 6 / 12 = 0.5
	/// seconds long.
	/// </summary>
	public static tk2dSpriteAnimator Sprites(GameObject go, params string[] names)
	{
		tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<tk2dSprite>();
		animator.Library.clips = new tk2dSpriteAnimationClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			animator.Library.clips[i] = new tk2dSpriteAnimationClip();
			animator.Library.clips[i].name = names[i];
			animator.Library.clips[i].frameCount = 6;
			animator.Library.clips[i].fps = 12f;
			animator.Library.clips[i].wrapMode = i == 0 ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once;
		}
		return animator;
	}

	/// <summary>
	/// Names count from 1, so a count of 3 gives Star 1, Star 2 and Star 3; a count of 0 gives an
	/// empty array.
	/// </summary>
	public static GameObject[] Group(string name, Transform parent, int count)
	{
		GameObject[] items = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			items[i] = Make(name + " " + (i + 1), parent);
		}
		return items;
	}

	static void Achievements(Transform parent)
	{
		AchievementUI achievement = Make("AchievementUI", parent, typeof(AchievementUI)).GetComponent<AchievementUI>();
		achievement.text = Text("Achievement Text", achievement.transform);
		achievement.popup = Make("Achievement Popup", achievement.transform);
	}

	static void Sounds()
	{
		// The AudioManager is made at the top level and kept inactive until music, soundFX and
		// clips are set, so in Unity its Awake and OnEnable already see them.
		GameObject sound = Make("AudioManager", null);
		sound.SetActive(false);
		AudioManager audio = sound.AddComponent<AudioManager>();
		audio.music = audio.gameObject.AddComponent<AudioSource>();
		audio.soundFX = audio.gameObject.AddComponent<AudioSource>();
		// Clip i is named after entry i; the clips carry names only.
		string[] sounds = { "Tiny_bubble_hit", "Tiny_bubble_break", "Small_bubble_hit", "Small_bubble_break", "Midium_bubble_hit", "Midium_bubble_break", "Monster_hit", "Monster_die" };
		audio.clips = new AudioClip[sounds.Length];
		for (int i = 0; i < sounds.Length; i++)
		{
			audio.clips[i] = new AudioClip();
			audio.clips[i].name = sounds[i];
		}
		sound.SetActive(true);
	}

	static BoxCollider Box(GameObject go, float x, float y)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, 1f);
		return box;
	}

	static void BuildStageSelect()
	{
		// The root stays inactive while its children are made and wired, so, as in Unity, their
		// Awake and OnEnable wait for SetActive(true) at the end and see every field set.
		GameObject root = Make("Stage Select", null);
		root.SetActive(false);
		Transform t = root.transform;
		// Top-level objects like this one are active from the start, so in Unity IABInitial's
		// Awake runs inside AddComponent, before key is assigned.
		Make("IABInitial", null, typeof(IABInitial)).GetComponent<IABInitial>().key = "stand-in-public-key";
		Make("ProductList", null, typeof(ProductList));
		Make("FBPicture", t, typeof(FBPicture));
		Make("FBController", null, typeof(FBController), typeof(UniqueObject));
		Sounds();

		OxygenController oxygen = Make("Oxygen", t, typeof(OxygenController)).GetComponent<OxygenController>();
		oxygen.oxygen = Text("Oxygen Count", oxygen.transform);
		oxygen.time = Text("Oxygen Time", oxygen.transform);
		oxygen.buyContent = Text("Oxygen Buy Content", oxygen.transform);

		FriendRankController rank = Make("Friend Rank", t, typeof(UITable), typeof(FriendRankController)).GetComponent<FriendRankController>();
		rank.table = rank.GetComponent<UITable>();

		LevelController level = Make("Level Info", t, typeof(LevelController)).GetComponent<LevelController>();
		level.button = Make("Btn_Play", level.transform, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
		level.title = Text("Title", level.transform);
		level.stars = new MeshRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			level.stars[i] = Make("Star " + (i + 1), level.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		}
		level.score = Make("Target", level.transform);
		// Target Text hangs under the target object but is kept in no field.
		Text("Target Text", level.score.transform);
		level.outOfO2 = Make("Out Of O2", level.transform);
		level.playGame = Make("Play Game", level.transform);
		level.levels = new GameObject[0];

		LevelSelect select = Make(Level, t, typeof(LevelSelect)).GetComponent<LevelSelect>();
		select.levelName = Level;
		select.button = Make("Button", select.transform, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
		select.stars = Group("Star", select.transform, 3);
		select.playerPhoto = Make("Photo", select.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		Achievements(t);
		root.SetActive(true);
	}

	static void BuildLevel()
	{
		// Assets is never activated, so the ball and the prefab templates under it do not run by
		// themselves; the game reaches them only through the fields that point at them.
		GameObject assets = Make("Assets", null);
		assets.SetActive(false);
		GameObject root = Make("Level Scene", null);
		root.SetActive(false);
		Transform t = root.transform;

		GameObject ball = Make("Ball", assets.transform, typeof(Ball), typeof(BallAnimation), typeof(MeshRenderer));
		ball.tag = "Ball";
		Box(ball, 1f, 1f);
		// Because the body is kinematic and has no gravity, physics never moves the ball; any
		// motion comes from code.
		Rigidbody body = ball.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		Sprites(ball, "ball", "ball_launch", "ball_fly", "seaurchin_ball", "starfish ball_1", "conch ball_1");

		PrefabManager prefabs = Make("PrefabManager", t, typeof(PrefabManager)).GetComponent<PrefabManager>();
		prefabs.bubblePrefab = Bubble("Bubble", assets.transform, BubbleFishDefinition.eBubbleType.Small, 0f, 0f);
		// Only the bubble prefab gets a kinematic Rigidbody and BubbleFloat; the three bubbles
		// placed in the level have neither.
		Rigidbody floating = prefabs.bubblePrefab.AddComponent<Rigidbody>();
		floating.isKinematic = true;
		floating.useGravity = false;
		prefabs.bubblePrefab.AddComponent<BubbleFloat>();
		prefabs.morayPrefab = Fish("Moray", assets.transform, BubbleFishDefinition.eFishType.Moray);
		prefabs.clownfishPrefab = Fish("Clownfish", assets.transform, BubbleFishDefinition.eFishType.Clownfish);

		Sounds();
		Make("Gestures", t, typeof(SlidingGestures));

		GameObject paddle = Make("Paddle", t, typeof(Controller));
		// Program finds the paddle by this tag.
		paddle.tag = "Player";
		paddle.layer = 9;
		// With Box(4, 1) the paddle spans x from -2 to 2 at y = -10.
		paddle.transform.position = new Vector3(0f, -10f, 0f);
		Box(paddle, 4f, 1f);
		paddle.AddComponent<Rigidbody>().isKinematic = true;
		paddle.GetComponent<Controller>().enabled = false;

		Life life = Make("Life", t, typeof(Life)).GetComponent<Life>();
		life.ballPrefab = ball.GetComponent<Ball>();
		life.life = 3;
		Make("BubbleController", t, typeof(BubbleController)).GetComponent<BubbleController>().fishCount = 1;

		GameObject levelRoot = Make(Level, t);
		Star star = Make("Score", levelRoot.transform, typeof(Score), typeof(Star), typeof(Combo)).GetComponent<Star>();
		// The score thresholds rise by 20 per star; fiveStarRequireLife of 3 equals the three
		// lives Life starts with above.
		star.firstStarRequireScore = 20;
		star.twoStarRequireScore = 40;
		star.threeStarRequireScore = 60;
		star.fourStarRequireScore = 80;
		star.fiveStarRequireLife = 3;

		// The side walls, at x = -11 and 11, are one unit wide and 30 tall, which leaves open
		// space from -10.5 to 10.5; the top wall, 24 wide at y = 12, spans -12 to 12. No wall
		// closes the bottom.
		Wall("Wall Left", t, -11f, 0f, 1f, 30f);
		Wall("Wall Right", t, 11f, 0f, 1f, 30f);
		Wall("Wall Top", t, 0f, 12f, 24f, 1f);
		// Bubble 1 and Bubble 2 sit at y = 4, five units either side of centre; the medium Bubble
		// 3 sits above them at (0, 6).
		Bubble("Bubble 1", levelRoot.transform, BubbleFishDefinition.eBubbleType.Small, -5f, 4f);
		Bubble("Bubble 2", levelRoot.transform, BubbleFishDefinition.eBubbleType.Tiny, 5f, 4f);
		GameObject fishBubble = Bubble("Bubble 3", levelRoot.transform, BubbleFishDefinition.eBubbleType.Medium, 0f, 6f);

		ScoreUI scoreUI = Make("ScoreUI", t, typeof(ScoreUI)).GetComponent<ScoreUI>();
		scoreUI.sprite = Make("Fill", scoreUI.transform, typeof(UIFilledSprite)).GetComponent<UIFilledSprite>();
		scoreUI.textMesh = Text("Score Text", scoreUI.transform);
		// Life 1 to Life 7 are made under the scene root, not under LifeUI.
		Make("LifeUI", t, typeof(LifeUI)).GetComponent<LifeUI>().lifes = Group("Life", t, 7);

		GameFinishUI finish = Make("GameFinishUI", t, typeof(GameFinishUI)).GetComponent<GameFinishUI>();
		Transform f = finish.transform;
		// Win, Lose and Out Of Fish each get one clip, which is therefore their default clip.
		finish.winObject = Clip(Make("Win", f), "win");
		finish.winScoreText = Text("Win Score", f);
		finish.winScoreGradientText = Text("Win Score Gradient", f);
		finish.winTitle = Text("Win Title", f);
		finish.winStars = Group("Win Star", f, 5);
		finish.loseObject = Clip(Make("Lose", f), "lose");
		finish.loseTitle = Text("Lose Title", f);
		finish.loseContentText = Text("Lose Content", f);
		finish.loseScoreText = Text("Lose Score", f);
		finish.loseScoreGradientText = Text("Lose Score Gradient", f);
		finish.outOfFishObject = Clip(Make("Out Of Fish", f), "out_of_fish");
		finish.background = Make("Background", f);
		finish.wordCongratulation = Make("Congratulation", f);
		finish.wordFail = Make("Fail", f);
		finish.wordStart = Make("Start", f);
		finish.menu = Make("Menu", f);
		// Background and the two words start hidden; Start and Menu stay active.
		finish.background.SetActive(false);
		finish.wordCongratulation.SetActive(false);
		finish.wordFail.SetActive(false);
		Achievements(t);
		root.SetActive(true);
		// This is set after root.SetActive(true), so whatever runs on activation still sees Bubble
		// 3 with its default fish type; only later code sees Moray.
		fishBubble.GetComponent<Bubble>().fishType = BubbleFishDefinition.eFishType.Moray;
	}

	static void Wall(string name, Transform parent, float x, float y, float width, float height)
	{
		GameObject wall = Make(name, parent);
		wall.tag = "Obstacle";
		wall.transform.position = new Vector3(x, y, 0f);
		Box(wall, width, height);
	}

	/// <summary>
	/// The first of the seven dance clips is the default; the Mesh child holds the four corners of
	/// a one-unit square centred on the bubble, matching its 1 by 1 box.
	/// </summary>
	static GameObject Bubble(string name, Transform parent, BubbleFishDefinition.eBubbleType type, float x, float y)
	{
		GameObject bubble = Make(name, parent, typeof(Bubble));
		bubble.tag = "Bubble";
		bubble.transform.position = new Vector3(x, y, 0f);
		Box(bubble, 1f, 1f);
		Clip(bubble, "bubble_dance", "bubble_dance_2", "bubble_dance_3", "bubble_danceA", "bubble_danceB", "bubble_danceC", "bubble_danceD");
		GameObject mesh = Make("Mesh", bubble.transform, typeof(MeshFilter), typeof(MeshRenderer));
		mesh.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		mesh.GetComponent<MeshFilter>().sharedMesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
		bubble.GetComponent<Bubble>().bubbleType = type;
		return bubble;
	}

	static GameObject Fish(string name, Transform parent, BubbleFishDefinition.eFishType type)
	{
		// FishBuff and the Fish tag sit on the outer object, while the sprite animator sits on its
		// Sprite child, with swim looping and the other three clips played once.
		GameObject fish = Make(name, parent, typeof(FishBuff));
		fish.tag = "Fish";
		fish.GetComponent<FishBuff>().type = type;
		Sprites(Make("Sprite", fish.transform, typeof(MeshRenderer)), "swim", "blink", "hit", "fall");
		return fish;
	}
}
