// Level scene: launch, bubbles and score, combo, fish and buffs, monsters, pipes, worm holes, furniture.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using T = BubbleFishDefinition;

/// <summary>
/// Calls Host.Reset, then loads the level. It finds the paddle by its Player tag and takes the Ball
/// component from the paddle's children, so the ball starts attached to the paddle. Every test
/// calls Open first because it assigns both fields.
/// </summary>
public class LevelPlayTests
{
	/// <summary>
	/// Several tests keep comparing these after the objects are destroyed, relying on Unity's ==
	/// null check for destroyed objects.
	/// </summary>
	GameObject paddle;
	Ball ball;

	void Open()
	{
		Host.Reset();
		Application.LoadLevel(Scenes.Level);
		paddle = GameObject.FindGameObjectWithTag("Player");
		ball = paddle.GetComponentInChildren<Ball>();
	}

	/// <summary>
	/// Runs one frame before StartGame, so anything a test adds between Open and Go is already in
	/// the scene when the game starts.
	/// </summary>
	void Go()
	{
		Engine.Step();
		Life.instance.StartGame();
	}

	/// <summary>
	/// Holds button 0 for one frame and releases it on the next, so input read on either the down
	/// frame or the up frame is seen; each Tap costs two frames.
	/// </summary>
	static void Tap()
	{
		Engine.MouseDown(0, Vector3.zero);
		Engine.Step();
		Engine.MouseUp(0, Vector3.zero);
		Engine.Step();
	}

	/// <summary>
	/// Compares vectors within 0.1 units of distance, since physics positions and velocities are
	/// not exact; on failure the message shows both values.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.1f, expected + " != " + actual);
	}

	/// <summary>
	/// Counts entries of the clip name in the recorded AudioSource.played list, so waiting for a
	/// count of 1 and then 2 separates a first hit from a second.
	/// </summary>
	static int Played(string clip)
	{
		return AudioSource.played.Count(c => c == clip);
	}

	static int Score()
	{
		return global::Score.instance.totalScore;
	}

	static GameObject Spawn(string prefab, float x, float y)
	{
		return (GameObject)Object.Instantiate(PrefabManager.instance.GetPrefab(prefab), new Vector3(x, y, 0f), Quaternion.identity);
	}

	static GameObject Bubble(T.eBubbleType type, float x, float y)
	{
		GameObject b = Spawn("Bubble", x, y);
		b.GetComponent<Bubble>().bubbleType = type;
		return b;
	}

	/// <summary>
	/// Every fish type is spawned from the Moray prefab and then given its own type. Fall is sent
	/// straight away, so the fish starts its fall from the given point rather than from a bubble.
	/// </summary>
	static FishBuff Drop(T.eFishType type, float x, float y)
	{
		FishBuff fish = Spawn("Moray", x, y).GetComponent<FishBuff>();
		fish.type = type;
		fish.SendMessage("Fall");
		return fish;
	}

	/// <summary>
	/// Built while inactive, so Monster does not start on the template itself. Gravity is off on
	/// its rigidbody, and a child sprite carries the four jellyfish clips before Engine.Prefab
	/// turns it into a template.
	/// </summary>
	static GameObject MonsterPrefab()
	{
		GameObject m = new GameObject("Monster");
		m.SetActive(false);
		m.AddComponent<Monster>();
		m.AddComponent<BoxCollider>();
		m.AddComponent<Rigidbody>();
		m.tag = "Monster";
		m.rigidbody.useGravity = false;
		Scenes.Sprites(Scenes.Make("Sprite", m.transform), "jellyfish_1", "jellyfish_click_R", "jellyfish_click_L", "jellyfish_click_DEATH");
		return Engine.Prefab(m);
	}

	[Fact]
	public void TapLaunchesTheWaitingBallOnceStarted()
	{
		Open();
		Engine.Step();
		// The waiting ball's collider stays off until launch.
		Assert.False(ball.collider.enabled);
		// Before StartGame, a tap leaves the ball on the paddle.
		Tap();
		Assert.Same(paddle.transform, ball.transform.parent);
		Life.instance.StartGame();
		Assert.Equal(T.eGameState.Start, GameManager.gameState);
		Assert.True(paddle.GetComponent<Controller>().enabled);
		Tap();
		Assert.Null(ball.transform.parent);
		// Launch speed is 15 upwards. Four frames later the ball is exactly 1 higher, since 15 × 4
		// / 60 = 1, which also shows each Engine.Step advances 1/60 s.
		Near(new Vector3(0f, 15f, 0f), ball.rigidbody.velocity);
		float y = ball.transform.position.y;
		Engine.Step(4);
		Assert.Equal(y + 1f, ball.transform.position.y, 3);
	}

	[Fact]
	public void BallBreaksBubbleForScoreAndStars()
	{
		Open();
		MeshFilter mesh = GameObject.Find("Bubble 3").GetComponentInChildren<MeshFilter>();
		Vector3 bottom = new Vector3(0f, -0.5f, 0f);
		// Only two vertices are kept, so vertex 0 alone shows whether the bubble animation has
		// deformed the mesh and whether it is back at rest seven frames later.
		mesh.sharedMesh.vertices = new[] { bottom, -bottom };
		mesh.gameObject.AddComponent<BubbleAnimation>();
		// The progress rows and the star listener exist before Go, so they follow the score from
		// the start. The expected texts show row 1 with a goal of 20 and row 2 with a goal of 40.
		LevelProgressUI.LevelProgress[] rows = { Row(1), Row(2) };
		List<int> stars = new List<int>();
		Star.instance.setStarDelegate += stars.Add;
		PlayerPrefs.SetInt("Level 1-1 Target Score", 60);
		Go();
		Tap();
		Host.Until(() => Played("Midium_bubble_hit") == 1);
		Assert.NotEqual(bottom, mesh.mesh.vertices[0]);
		Engine.Step(7);
		Assert.Equal(bottom, mesh.mesh.vertices[0]);
		Host.Until(() => Played("Midium_bubble_hit") == 2);
		// The second hit tints the bubble. The score stays 0 until the bubble breaks, which adds
		// 20.
		Assert.Equal(new Color(1f, 0f, 0.611f, 1f), mesh.mesh.colors[0]);
		Assert.Equal(0, Score());
		Host.Until(() => Played("Midium_bubble_break") == 1);
		Assert.True(mesh == null);
		Assert.Equal(20, Score());
		ScoreUI ui = Host.Find<ScoreUI>("ScoreUI");
		// The score text lists the level, the target and the score on three lines.
		Assert.Equal("1-1\n60\n20", ui.textMesh.text);
		Assert.Equal(0.25f, ui.sprite.fillAmount);
		Assert.Equal("20/20", rows[0].score.text);
		Assert.Equal("Btn_Green_Check", rows[0].checkSprite.CurrentSprite.name);
		Assert.Equal("20/40", rows[1].score.text);
		Assert.Null(rows[1].checkSprite.CurrentSprite);
		// Only star 1 is reported, since 20 reaches row 1's goal but not row 2's.
		Assert.Equal(new[] { 1 }, stars);
	}

	/// <summary>
	/// The component, its sprite and its text mesh are added while the object is inactive. The
	/// object is activated only after levelProgress is filled in.
	/// </summary>
	static LevelProgressUI.LevelProgress Row(int star)
	{
		GameObject go = new GameObject("Row " + star);
		go.SetActive(false);
		LevelProgressUI row = go.AddComponent<LevelProgressUI>();
		row.levelProgress = new LevelProgressUI.LevelProgress { star = star, checkSprite = go.AddComponent<tk2dSprite>(), score = go.AddComponent<tk2dTextMesh>() };
		go.SetActive(true);
		return row.levelProgress;
	}

	[Fact]
	public void HitsInARowScoreComboUntilSomethingElseIsHit()
	{
		Open();
		// Removing Bubble 3 clears the launch path, so the ball reaches the huge bubble placed at
		// y 7.5.
		Object.Destroy(GameObject.Find("Bubble 3"));
		Go();
		GameObject top = Bubble(T.eBubbleType.Huge, 0f, 7.5f);
		Tap();
		Host.Until(() => ball.transform.position.y > 0f);
		// The medium bubble is placed only after the ball passes y 0, so the returning ball meets
		// it. Expected totals are written as sums: 5 * 5 + 20 = 45 when it breaks, then 45 + 5 +
		// 50 = 100 once the huge bubble is gone.
		Bubble(T.eBubbleType.Medium, 0f, -4f);
		Host.Until(() => Played("Midium_bubble_break") == 1);
		Assert.Equal(5 * 5 + 20, Score());
		// The combo also sets a saved flag to 1 and shows combo_5 as the achievement text.
		Assert.Equal(1, PlayerPrefs.GetInt("http://www.score-server.example/StaticHtml/bfish_shop/combo_5.html"));
		Assert.Equal("combo_5", Host.Find<tk2dTextMesh>("Achievement Text").text);
		Host.Until(() => top == null);
		Assert.Equal(45 + 5 + 50, Score());
	}

	[Fact]
	public void BrokenBubblesDropFishAndACaughtMorayWidensThePaddle()
	{
		Open();
		Go();
		BubbleController.instance.fishCount = 9;
		GameObject small = GameObject.Find("Bubble 1");
		small.GetComponent<Bubble>().fishType = T.eFishType.Clownfish;
		tk2dSprite clown = small.GetComponentInChildren<tk2dSprite>();
		// A hit of 2 breaks Bubble 1. Its clownfish sprite is about half faded after 30 frames and
		// destroyed by frame 62.
		small.BroadcastMessage("BeHit", 2);
		Engine.Step(30);
		Assert.InRange(clown.color.a, 0.4f, 0.6f);
		Engine.Step(32);
		Assert.True(clown == null);
		GameObject bubble = GameObject.Find("Bubble 3");
		FishBuff fish = bubble.GetComponentInChildren<FishBuff>();
		// Host.Until returns whether its condition came true, so asserting it fails the test if
		// the fish is never removed.
		bubble.BroadcastMessage("BeHit", 3);
		Assert.True(Host.Until(() => fish == null));
		Engine.Step();
		Assert.Equal(10 + 20 + 20, Score());
		BoxCollider box = paddle.GetComponent<BoxCollider>();
		// The collider is 8 wide while the Moray buff lasts. After 60 * 30 frames, that is 30
		// seconds, it is back at 4 and the Moray component has been removed.
		Assert.Equal(8f, box.size.x);
		Engine.Step(60 * 30);
		Assert.Equal(4f, box.size.x);
		Assert.Null(paddle.GetComponent<Moray>());
	}

	[Fact]
	public void CaughtBuffsChangeTheBallsUntilTimeOrFail()
	{
		Open();
		Go();
		BubbleController.instance.fishCount = 9;
		PlayerPrefs.SetInt("PlayOffTime", 1);
		tk2dSpriteAnimator look = ball.GetComponent<tk2dSpriteAnimator>();
		// Each buff is confirmed by waiting for its component on the paddle, then one more frame
		// before the ball is checked.
		Drop(T.eFishType.SeaUrchin, 0f, -6f);
		Host.Until(() => paddle.GetComponent<SeaUrchin>() != null);
		Engine.Step();
		Assert.Equal(4, ball.damage);
		Assert.True(look.IsPlaying("seaurchin_ball"));
		// Damage is still 4 after 31 seconds and back to 1 after 61, when the SeaUrchin component
		// is gone.
		Engine.Step(60 * 31);
		Assert.Equal(4, ball.damage);
		Engine.Step(60 * 30);
		Assert.Equal(1, ball.damage);
		Assert.Null(paddle.GetComponent<SeaUrchin>());
		Drop(T.eFishType.Conch, 0f, -6f);
		Host.Until(() => paddle.GetComponent<Conch>() != null);
		Engine.Step();
		Assert.Equal(4, ball.coralDamage);
		Assert.True(look.IsPlaying("conch ball_1"));
		// The Moray is dropped with no wait; only the Fail cleanup at the end checks it.
		Drop(T.eFishType.Moray, 0f, -6f);
		Drop(T.eFishType.Crab, 0f, -4f);
		Host.Until(() => paddle.GetComponent<Crab>() != null);
		// With Crab active, the launched ball is caught again: it is reparented with zero velocity
		// and still held 60 frames later.
		Tap();
		Assert.Null(ball.transform.parent);
		Host.Until(() => ball.transform.parent != null);
		Assert.Equal(Vector3.zero, ball.rigidbody.velocity);
		Engine.Step(60);
		Assert.Same(paddle.transform, ball.transform.parent);
		Drop(T.eFishType.Starfish, 0f, -6f);
		Host.Until(() => paddle.GetComponent<Starfish>() != null);
		Engine.Step();
		// Starfish turns the single tagged ball into four on the next launch.
		Assert.Single(GameObject.FindGameObjectsWithTag("Ball"));
		Tap();
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Ball").Length);
		Assert.True(look.IsPlaying("starfish ball_1"));
		// A Fail message removes the Conch, Crab, Starfish and Moray components and resets the
		// collider width to 4.
		paddle.BroadcastMessage("Fail");
		Engine.Step();
		Assert.Null(paddle.GetComponent<Conch>());
		Assert.Null(paddle.GetComponent<Crab>());
		Assert.Null(paddle.GetComponent<Starfish>());
		Assert.Null(paddle.GetComponent<Moray>());
		Assert.Equal(4f, paddle.GetComponent<BoxCollider>().size.x);
	}

	[Fact]
	public void MonsterMovesDiesForAHundredAndKillsThePaddle()
	{
		Open();
		Go();
		GameObject prefab = MonsterPrefab();
		// Spawned at (-8, -2); after 10 frames it has risen above y -1.
		Monster monster = ((GameObject)Object.Instantiate(prefab, new Vector3(-8f, -2f, 0f), Quaternion.identity)).GetComponent<Monster>();
		monster.monsterType = T.eMonsterType.Small;
		Engine.Step(10);
		Assert.True(monster.transform.position.y > -1f);
		// Two hits of 1 kill a Small monster. The first plays Monster_hit; the second plays
		// Monster_die and adds 100.
		monster.BroadcastMessage("BeHit", 1);
		Assert.Equal(1, Played("Monster_hit"));
		monster.BroadcastMessage("BeHit", 1);
		Assert.Equal(1, Played("Monster_die"));
		Assert.Equal(100, Score());
		float y = monster.transform.position.y;
		// The dead monster sinks more than 1 unit in 60 frames and is destroyed within 61 more.
		Engine.Step(60);
		Assert.True(monster.transform.position.y < y - 1f);
		Engine.Step(61);
		Assert.True(monster == null);
		// A monster on the paddle costs a life, leaving 2, and destroys the ball. Two frames later
		// a new ball sits under the paddle.
		Object.Instantiate(prefab, paddle.transform.position, Quaternion.identity);
		Engine.Step(2);
		Assert.Equal(2, Life.instance.life);
		Assert.True(ball == null);
		Engine.Step(2);
		Assert.NotNull(paddle.GetComponentInChildren<Ball>());
		// A second monster reaching the paddle is destroyed without taking a life, since life
		// stays at 2.
		GameObject second = (GameObject)Object.Instantiate(prefab, paddle.transform.position, Quaternion.identity);
		Engine.Step(2);
		Assert.True(second == null);
		Assert.Equal(2, Life.instance.life);
	}

	[Fact]
	public void PipeSpawnsItsBubblesAndMonsterOnceStarted()
	{
		Open();
		PrefabManager.instance.monsterPrefab = MonsterPrefab();
		GameObject root = new GameObject("Pipes");
		// The root stays inactive while the pipe and its sprite are set up and the three
		// PipeObject entries are assigned, so the pipe becomes active with its full list.
		root.SetActive(false);
		Pipe pipe = Scenes.Make("Pipe", root.transform, typeof(Pipe)).GetComponent<Pipe>();
		pipe.transform.position = new Vector3(8f, -4f, 0f);
		tk2dSpriteAnimator look = Scenes.Sprites(Scenes.Make("Pipe Sprite", root.transform, typeof(PipeAnimation)), "pipes_0", "pipes_1", "pipes_2");
		pipe.pipeObjects = new[]
		{
			new Pipe.PipeObject { bubbleType = T.eBubbleType.Small, fish = T.eFishType.Moray, interval = 1f, discharge = 0.5f },
			new Pipe.PipeObject { bubbleType = T.eBubbleType.Tiny, disappearTime = 1f, interval = 0.5f, discharge = 0.5f },
			new Pipe.PipeObject { type = T.ePipeType.Monster, monsterType = T.eMonsterType.Small, useMonsterLife = true, monsterLife = 3, interval = 0.5f, discharge = 0.5f }
		};
		root.SetActive(true);
		// The pipe runs 120 frames before Go. Three tagged bubbles when pipes_1 first plays shows
		// the pipe made nothing before the start.
		Engine.Step(120);
		Go();
		Assert.True(Host.Until(() => look.IsPlaying("pipes_1")));
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Bubble").Length);
		// The fourth bubble comes out with pipes_2 at the pipe mouth (8, -4), as a Small bubble
		// holding a Moray, and the fish count reads 2.
		Assert.True(Host.Until(() => GameObject.FindGameObjectsWithTag("Bubble").Length == 4));
		Assert.True(look.IsPlaying("pipes_2"));
		Bubble bubble = GameObject.Find("Bubble(Clone)").GetComponent<Bubble>();
		Near(new Vector3(8f, -4f, 0f), bubble.transform.position);
		Assert.Equal(T.eBubbleType.Small, bubble.bubbleType);
		Assert.Equal(T.eFishType.Moray, bubble.GetComponentInChildren<FishBuff>().type);
		Assert.Equal(2, BubbleController.instance.fishCount);
		// The tiny bubble raises bubbleCount to 1 and the total to 5. Sixty-one frames later, past
		// its 1 second disappearTime, it is gone and bubbleCount is 0 again.
		Host.Until(() => BubbleController.instance.bubbleCount == 1);
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Bubble").Length);
		Engine.Step(61);
		Assert.Equal(0, BubbleController.instance.bubbleCount);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Bubble").Length);
		Assert.True(bubble.transform.position.y > -3f);
		// Making the first pipe bubble disappear lowers fishCount to 1.
		bubble.SendMessage("Disappear", 0.1f);
		Engine.Step(8);
		Assert.Equal(new[] { 1, 0 }, new[] { BubbleController.instance.fishCount, BubbleController.instance.bubbleCount });
		// The monster entry spawns with life 3, taken from monsterLife, at scale (2, 2, 1).
		Assert.True(Host.Until(() => GameObject.Find("Monster(Clone)") != null));
		Monster monster = GameObject.Find("Monster(Clone)").GetComponent<Monster>();
		Assert.Equal(3, monster.life);
		Assert.Equal(new Vector3(2f, 2f, 1f), monster.transform.localScale);
	}

	[Fact]
	public void WormHoleCarriesBallAndFishToItsOutHole()
	{
		Open();
		Object.Destroy(GameObject.Find("Bubble 3"));
		MeshRenderer shown = ball.GetComponent<MeshRenderer>();
		// The ball is expected at the second outHolePos entry, the one given pipe sprites, when
		// wormHoleNumber is 2.
		WormHolePos holes = new GameObject("WormHolePos", typeof(WormHolePos)).GetComponent<WormHolePos>();
		GameObject exit = Scenes.Make("OutHole2", holes.transform);
		exit.transform.position = new Vector3(-8f, 5f, 0f);
		Scenes.Sprites(Scenes.Make("Sprite", exit.transform), "pipes_idle", "pipes_out", "pipes_out_01");
		holes.outHolePos = new[] { Scenes.Make("OutHole1", holes.transform).transform, exit.transform };
		GameObject hole = new GameObject("WormHole");
		hole.SetActive(false);
		hole.AddComponent<WormHole>().wormHoleNumber = 2;
		hole.AddComponent<WormHoleCollider>();
		hole.AddComponent<BoxCollider>().isTrigger = true;
		Scenes.Sprites(Scenes.Make("Sprite", hole.transform), "pipes_idle", "pipes_in_ball");
		hole.SetActive(true);
		Go();
		Tap();
		// Entering the hole disables its collider. The ball is moved to the exit and hidden, then
		// shown again and sent off at 25 upwards.
		Assert.True(Host.Until(() => !hole.collider.enabled));
		Assert.Equal(exit.transform.position, ball.transform.position);
		Assert.False(shown.enabled);
		Assert.True(Host.Until(() => shown.enabled));
		Engine.Step();
		Near(new Vector3(0f, 25f, 0f), ball.rigidbody.velocity);
		// The collider comes back on within the wait, so the same hole can take the fish.
		Assert.True(Host.Until(() => hole.collider.enabled, 31));
		// The ball is destroyed so only the dropped conch can reach the hole.
		Object.Destroy(ball.gameObject);
		FishBuff fish = Drop(T.eFishType.Conch, 0f, 3f);
		Assert.True(Host.Until(() => !hole.collider.enabled));
		Assert.Equal(exit.transform.position, fish.transform.position);
		MeshRenderer look = fish.GetComponentInChildren<MeshRenderer>();
		Assert.False(look.enabled);
		Assert.True(Host.Until(() => look.enabled));
		// The fish reappears 2 units above the exit, then falls below y 7 within 10 frames.
		Near(exit.transform.position + new Vector3(0f, 2f, 0f), fish.transform.position);
		Engine.Step(10);
		Assert.True(fish.transform.position.y < 7f);
		Assert.True(Host.Until(() => hole.collider.enabled, 31));
	}

	[Fact]
	public void PlateTravelsRockPlaysAndBoxMovesWhenHit()
	{
		Open();
		Object.Destroy(GameObject.Find("Bubble 3"));
		GameObject plate = new GameObject("Plate");
		plate.SetActive(false);
		plate.transform.position = new Vector3(-8f, -5f, 0f);
		plate.AddComponent<Rigidbody>().isKinematic = true;
		MovingPlate moving = plate.AddComponent<MovingPlate>();
		// The plate starts at x -8 and moves right 3 units at speed 3, so each leg takes one
		// second. 130 frames is over two seconds, enough to reach both ends, which min and max
		// record as -8 and -5.
		moving.direction = Vector3.right;
		moving.distance = 3f;
		moving.speed = 3f;
		plate.SetActive(true);
		GameObject box = new GameObject("MoveBox");
		box.SetActive(false);
		box.transform.position = new Vector3(0f, -3f, 0f);
		box.AddComponent<CharacterController>();
		// The box starts at y -3. The hit moves it to -1 and plays Collided, then StandBy again.
		box.AddComponent<MoveBox>().y = 1f;
		tk2dSpriteAnimator boxLook = Scenes.Sprites(box, "StandBy", "Collided");
		box.AddComponent<MoveBox_Sprite>();
		box.SetActive(true);
		GameObject rock = new GameObject("Rock");
		rock.SetActive(false);
		rock.tag = "Obstacle";
		rock.transform.position = new Vector3(0f, 4f, 0f);
		rock.AddComponent<BoxCollider>();
		rock.AddComponent<RockAnimation>();
		tk2dSpriteAnimator rockLook = Scenes.Sprites(rock, "rock_hit");
		rock.SetActive(true);
		Go();
		float min = 99f, max = -99f;
		Tap();
		Assert.True(Host.Until(() => boxLook.IsPlaying("Collided")));
		Assert.Equal(-1f, box.transform.position.y);
		Assert.True(Host.Until(() => boxLook.IsPlaying("StandBy")));
		// The box is removed so the ball next reaches the rock at y 4, whose rock_hit clip plays
		// only after a hit.
		Object.Destroy(box);
		Assert.False(rockLook.IsPlaying("rock_hit"));
		Assert.True(Host.Until(() => rockLook.IsPlaying("rock_hit")));
		for (int i = 0; i < 130; i++)
		{
			Engine.Step();
			min = Mathf.Min(min, plate.transform.position.x);
			max = Mathf.Max(max, plate.transform.position.x);
		}
		Assert.Equal(-5f, max, 1);
		Assert.Equal(-8f, min, 1);
	}
}
