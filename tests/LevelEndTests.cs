// Level scene: losing, winning, BubbleFail, pause/quit/retry, paddle control, items in a game, HideScene and HundredTap.
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using S = BubbleFishDefinition.eGameState;

public class LevelEndTests
{
	/// <summary>
	/// The Player-tagged paddle and the GameFinishUI, both looked up by Open.
	/// </summary>
	GameObject paddle;
	GameFinishUI ui;

	/// <summary>
	/// Each named pref is set to 1 after the reset; the level loads, one frame runs and the game is
	/// started directly.
	/// </summary>
	void Open(params string[] prefs)
	{
		Host.Reset();
		for (int i = 0; i < prefs.Length; i++)
		{
			PlayerPrefs.SetInt(prefs[i], 1);
		}
		Application.LoadLevel(Scenes.Level);
		Engine.Step();
		Life.instance.StartGame();
		paddle = GameObject.FindGameObjectWithTag("Player");
		ui = Host.Find<GameFinishUI>("GameFinishUI");
	}

	/// <summary>
	/// A press and a release, each followed by a frame, so the game sees a button-down frame and
	/// then a button-up frame.
	/// </summary>
	static void Tap()
	{
		Engine.MouseDown(0, Vector3.zero);
		Engine.Step();
		Engine.MouseUp(0, Vector3.zero);
		Engine.Step();
	}

	/// <summary>
	/// The ball is looked up before the tap, while it still sits on the paddle.
	/// </summary>
	Ball Launch()
	{
		Ball ball = paddle.GetComponentInChildren<Ball>();
		Tap();
		return ball;
	}

	/// <summary>
	/// Builds the object inactive so wire can set fields before activation wakes the component;
	/// activating last is what starts it.
	/// </summary>
	static T Add<T>(string name, Action<T> wire = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		if (wire != null)
		{
			wire(c);
		}
		go.SetActive(true);
		return c;
	}

	static tk2dUIItem Button(GameObject target, string method)
	{
		return Add<tk2dUIItem>("Btn " + method, b => { b.sendMessageTarget = target; b.SendMessageOnClickMethodName = method; });
	}

	static tk2dTextMesh Text(string name)
	{
		return Add<tk2dTextMesh>(name);
	}

	/// <summary>
	/// Counts active icons; two of three life icons lit gives 2.
	/// </summary>
	static int Lit(GameObject[] icons)
	{
		return Array.FindAll(icons, g => g.activeSelf).Length;
	}

	/// <summary>
	/// Counts 60 frames per second plus two spare, so 2 s gives 122 frames. Frames advance
	/// realtimeSinceStartup by 1/60 s each even when timeScale is 0, as it is after a win.
	/// </summary>
	static void Wait(float realSeconds)
	{
		Engine.Step((int)(realSeconds * 60f) + 2);
	}

	[Fact]
	public void LosingBallsAndLives()
	{
		Open();
		GameObject[] icons = Host.Find<LifeUI>("LifeUI").lifes;
		// The level starts with 3 lives shown as 2 icons; the icons count the lives beyond the one
		// in play.
		Assert.Equal(2, Lit(icons));
		Scenes.Clip(paddle, "fail");
		Combo.instance = null;
		Ball ball = Launch();
		// The ball is put on two bubbles, one frame each, before being dropped below the screen at
		// y -20.
		foreach (string hit in new[] { "Bubble 1", "Bubble 3" })
		{
			ball.transform.position = GameObject.Find(hit).transform.position;
			Engine.Step();
		}
		ball.transform.position = new Vector3(0f, -20f, 0f);
		Engine.Step(3);
		// Losing the ball costs a life (3 to 2) and an icon; the ball leaves the paddle and a new
		// one is back within 60 frames.
		Assert.Equal(2, Life.instance.life);
		Assert.Equal(1, Lit(icons));
		Assert.Null(paddle.GetComponentInChildren<Ball>());
		Engine.Step(60);
		Assert.NotNull(paddle.GetComponentInChildren<Ball>());
		// A Dead call shortly after the respawn leaves 2 lives; 121 frames later the same call
		// takes one.
		Life.instance.Dead();
		Assert.Equal(2, Life.instance.life);
		Engine.Step(121);
		Life.instance.Dead();
		Assert.Equal(1, Life.instance.life);
		Engine.Step(65);
		Launch().transform.position = new Vector3(0f, -20f, 0f);
		Engine.Step(3);
		// Dropping the last ball ends the game as Lose and shows the fail word, which after 2 s
		// gives way to the out-of-fish animation.
		Assert.Equal(S.Lose, GameManager.gameState);
		Assert.True(ui.background.activeSelf && ui.wordFail.activeSelf);
		Wait(2f);
		Assert.False(ui.wordFail.activeSelf);
		Assert.True(ui.outOfFishObject.isPlaying);

		// Closing the out-of-fish window counts one failure in the Fail pref and shows the first
		// out_fish achievement.
		GiveUp outFish = Add<GiveUp>("Out Fish Close");
		FishLifeClose close = Add<FishLifeClose>("Close", c => { c.OutFishAnimationClose = outFish.gameObject; c.buyLifeAnimationClose = new GameObject("Buy Life Close"); });
		Host.Click(Button(close.gameObject, "Close"));
		Assert.Equal(1, PlayerPrefs.GetInt("Fail"));
		Assert.Equal("out_fish-1", GameObject.Find("Achievement Text").GetComponent<tk2dTextMesh>().text);
	}

	[Fact]
	public void WinningSavesAndSendsTheBest()
	{
		Open();
		FBController.fbID = "100";
		Host.Serve();
		// A stored best of 999 must survive a lower winning score: the win scores 20, yet both the
		// pref and the sent score stay 999.
		PlayerPrefs.SetInt("Level 1-1 Score", 999);
		PlayerPrefs.SetInt("UseItemInGame", 1);
		// Taps whenever a ball sits on the paddle until the state leaves Start, for at most 3000
		// frames.
		Assert.True(Host.Until(() =>
		{
			if (paddle.GetComponentInChildren<Ball>() != null)
			{
				Tap();
			}
			return GameManager.gameState != S.Start;
		}, 3000));
		Assert.Equal(S.Win, GameManager.gameState);
		// The win freezes the game with timeScale 0, which is why Wait counts frames.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(ui.wordCongratulation.activeSelf);
		Wait(2f);
		Assert.True(ui.winObject.isPlaying);
		Assert.Equal("Score : 20", ui.winScoreText.text);
		Assert.Equal(1, Lit(ui.winStars));
		Assert.Equal(1, PlayerPrefs.GetInt("Level 1-1 Star"));
		Assert.Equal(999, PlayerPrefs.GetInt("Level 1-1 Score"));
		// The score write carries the stored best with the one star earned.
		Until(() => Host.Sent("writeBFishScore") != null);
		Assert.EndsWith("fb_uid=100 level=1-1 stars=1 score=999", Host.Sent("writeBFishScore"));
		// Achievements for using an item, since UseItemInGame was set, and for clearing all fish
		// are stored by URL.
		Assert.Equal(1, PlayerPrefs.GetInt(Ach + "use_item.html"));
		Assert.Equal(1, PlayerPrefs.GetInt(Ach + "fish_all.html"));
	}

	/// <summary>
	/// Score 80 lights four stars; clearing the last fish bubble adds a fifth only with 3 lives
	/// left, so InlineData(3, 5) gets 5 and (2, 4) stays at 4.
	/// </summary>
	[Theory]
	[InlineData(3, 5)]
	[InlineData(2, 4)]
	public void FifthStarNeedsFourAndEnoughLives(int lives, int stars)
	{
		Open();
		Life.instance.life = lives;
		Score.instance.AddScore(80);
		Assert.Equal(4, Lit(ui.winStars));
		BubbleController.instance.DestroyFishBubble();
		Assert.Equal(stars, PlayerPrefs.GetInt("Level 1-1 Star"));
		Assert.Equal(stars, Lit(ui.winStars));
	}

	[Fact]
	public void QuitGameSavesNoStars()
	{
		Open();
		Score.instance.AddScore(80);
		// Quitting after scoring 80 must store neither stars nor score.
		Life.instance.QuitGame();
		Assert.Equal(S.Quit, GameManager.gameState);
		Assert.Equal(0, PlayerPrefs.GetInt("Level 1-1 Star"));
		Assert.Equal(0, PlayerPrefs.GetInt("Level 1-1 Score"));
	}

	[Fact]
	public void SinkingBubbleEndsTheGame()
	{
		Open();
		// A bubble with a collider and a downward velocity, starting at y -9.5, sinks; within 60
		// frames the game ends as BubbleFail, and after 2 s the lose animation plays rather than
		// the out-of-fish one.
		Add<BubbleFloat>("Sinker", b =>
		{
			b.transform.position = new Vector3(8f, -9.5f, 0f);
			b.gameObject.AddComponent<BoxCollider>();
			b.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0f, -2f, 0f);
		});
		Engine.Step(60);
		Assert.Equal(S.BubbleFail, GameManager.gameState);
		Wait(2f);
		Assert.True(ui.loseObject.isPlaying);
		Assert.False(ui.outOfFishObject.isPlaying);
	}

	/// <summary>
	/// Counts PlayAll messages, for the windows the game opens during these tests.
	/// </summary>
	class Window : MonoBehaviour
	{
		public int played;

		void PlayAll()
		{
			played++;
		}
	}

	[Fact]
	public void PauseQuitAndRetry()
	{
		Open();
		// A 0.5 s clip is played forward twice with 40 frames each; the pause toggles timeScale to
		// 0 after the first play and back to 1 after the second.
		Animation pause = Add<PauseGame>("Pause").gameObject.AddComponent<Animation>();
		pause.clip = new AnimationClip();
		pause.clip.length = 0.5f;
		for (int i = 0; i < 2; i++)
		{
			ActiveAnimation.Play(pause, AnimationOrTween.Direction.Forward);
			pause.SendMessage("SetDelegate");
			Engine.Step(40);
			Assert.Equal(i, Time.timeScale);
		}
		// The quit message sets Quit, fills the lose text and plays the lose window; a later
		// Life.QuitGame keeps the game frozen.
		ui.SendMessage("QuitGame");
		Assert.Equal(S.Quit, GameManager.gameState);
		Assert.Equal("You   pressed\nquit   game   button!", ui.loseContentText.text);
		Assert.True(ui.loseObject.isPlaying);
		Life.instance.QuitGame();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(ui.background.activeSelf);

		Life life = Life.instance;
		// Retry with sceneName "this" reloads the level with a new Life and timeScale 1. Oxygen
		// ends at 4 here, goes from 9 to 6 on the next retry and stays at 0 when empty.
		Host.Click(Button(Add<SceneLoader>("Retry", l => l.sceneName = "this").gameObject, "LoadScene"));
		Assert.Equal(4, PlayerPrefs.GetInt("Oxygen"));
		Assert.NotEqual(life, Life.instance);
		Assert.Equal(1f, Time.timeScale);
		PlayerPrefs.SetInt("Oxygen", 9);
		Host.Click(Button(Add<SceneLoader>("Retry", l => l.sceneName = "this").gameObject, "LoadScene"));
		Assert.Equal(6, PlayerPrefs.GetInt("Oxygen"));
		PlayerPrefs.SetInt("Oxygen", 0);
		Host.Click(Button(Add<SceneLoader>("Retry", l => l.sceneName = "this").gameObject, "LoadScene"));
		Assert.Equal(0, PlayerPrefs.GetInt("Oxygen"));
		// With no oxygen, one frame is enough for RetryOxygenCheck to hide the retry button and
		// show the out-of-oxygen text.
		RetryOxygenCheck check = Add<RetryOxygenCheck>("Check", c => { c.outContent = Text("Out"); c.retryButton = new GameObject("Btn Retry"); });
		Engine.Step();
		Assert.False(check.retryButton.activeSelf);
		Assert.Equal("Out   of   Oxygen   bottle!", check.outContent.text);

		// Escape with a Back QuitGame loads stage select and sets StageSelect.stage from 3 to 0,
		// checked after two frames.
		StageSelect.stage = 3;
		Add<QuitGame>("Back", q => q.quitState = "Back");
		Engine.PressKey(KeyCode.Escape);
		Engine.Step(2);
		Assert.Equal(Scenes.StageSelect, Application.loadedLevelName);
		Assert.Equal(0, StageSelect.stage);
		// Of the two Escape presses, one with the background shown and one with it hidden, exactly
		// one plays the quit dialog.
		GameObject shown = new GameObject("Shown");
		Window quit = Add<Window>("Quit Dialog", w => w.gameObject.AddComponent<QuitGame>().backgrounds = new GameObject[] { shown });
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		shown.SetActive(false);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.Equal(1, quit.played);
		// Quitting is seen only as printed Application.Quit output, so the console is captured
		// around the message.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		quit.SendMessage("Quit");
		Console.SetOut(console);
		Assert.Contains("Application.Quit", output.ToString());
	}

	[Fact]
	public void PaddleFollowsDragOrTilt()
	{
		Open();
		ChangeControl change = Add<ChangeControl>("Control", c => c.text = Text("Control Text"));
		// One click switches to touch control, GControl 0, and updates the control label.
		Host.Click(Button(change.gameObject, "OnClick"));
		Assert.Equal(0, PlayerPrefs.GetInt("GControl"));
		Assert.Equal("^C00ffff7fG-sensor^Cab0d80ff/^Cab0d80ffTouch Scr", change.text.text);
		// A 60-pixel drag to the right puts the paddle at x 2.5 after two frames.
		Engine.Touch(0, TouchPhase.Began, new Vector2(100f, 100f));
		Engine.Step();
		Engine.Touch(0, TouchPhase.Moved, new Vector2(160f, 100f));
		Engine.Step();
		Engine.Step();
		Assert.Equal(2.5f, paddle.transform.position.x, 3);
		// Dragging on to 400 pixels leaves the paddle at 8, and lifting the finger does not launch
		// the ball.
		Engine.Touch(0, TouchPhase.Moved, new Vector2(400f, 100f));
		Engine.Step(2);
		Engine.Touch(0, TouchPhase.Ended, new Vector2(400f, 100f));
		Engine.Step(2);
		Assert.Equal(8f, paddle.transform.position.x, 3);
		Assert.NotNull(paddle.GetComponentInChildren<Ball>());

		// A second click switches to tilt, GControl 1; full left tilt for 30 frames gives x -2 and
		// controllerMoveX -1/3.
		Host.Click(Button(change.gameObject, "OnClick"));
		Assert.Equal(1, PlayerPrefs.GetInt("GControl"));
		Engine.SetAcceleration(new Vector3(-1f, 0f, 0f));
		Engine.Step(30);
		Assert.Equal(-2f, paddle.transform.position.x, 3);
		Assert.Equal(-1f / 3f, Life.instance.controllerMoveX, 3);
	}

	ProductImmediate item;
	ProductBImmediate bcoin;
	Window closed;

	/// <summary>
	/// Points both shops at the local server: the verify answer carries the given status and the
	/// BCoin purchase the given point value. The price set here is what ProductImmediate must show
	/// before setup counts as done; closed counts close animations.
	/// </summary>
	void Shop(string verify, string point)
	{
		FBController.fbID = "100";
		Host.Serve("game_verifyIabAndroid", "{\"body\":{\"status\":\"" + verify + "\"}}", "game_BuyItemByPoint2", "{\"body\":[{\"Point\":\"" + point + "\"}]}");
		GoogleIAB.setPrice("com.bradavik.bubblefishes.fishlife", "$0.99");
		Add<IABInitial>("IABInitial", c => c.key = "k");
		Add<ProductList>("ProductList");
		Add<VerifyFail>("VerifyFail", v => v.text = Text("Verify Text"));
		closed = Add<Window>("Close");
		item = Add<ProductImmediate>("FishLife", p => { p.priceText = Text("Price"); p.closeAnimation = closed.gameObject; });
		bcoin = Add<ProductBImmediate>("SlowSpeed", p => { p.type = BubbleFishDefinition.eItemType.SlowSpeed; p.b_MsgWindow = Add<tk2dUIItem>("Btn_Yes").gameObject; p.txb_Info = Text("Info"); p.b_BuyAnimation = closed.gameObject; });
		Until(() => item.priceText.text == "$0.99");
	}

	/// <summary>
	/// A timeout fails the test at once.
	/// </summary>
	static void Until(Func<bool> done)
	{
		Assert.True(Host.Until(done));
	}

	void Buy()
	{
		Host.Click(Button(item.gameObject, "BuyProduct"));
	}

	/// <summary>
	/// Opens the confirmation, then presses its Yes button.
	/// </summary>
	void BuyBCoin()
	{
		Host.Click(Button(bcoin.gameObject, "B_BuyItem"));
		Host.Click(bcoin.b_MsgWindow.GetComponent<tk2dUIItem>());
	}

	[Fact]
	public void ItemsInAGame()
	{
		// All three items are marked for use with one of each; starting the level spends them,
		// lengthens the moray buff to 130, sets combo factor 8 and sets UseItemInGame.
		Open("MorayTimeUse", "PlayOffUse", "ComboSmashUse", "MorayTimeQuantity", "PlayOffQuantity", "ComboSmashQuantity");
		Engine.Step();
		Assert.Equal(130f, paddle.GetComponent<Moray>().buffTime);
		Assert.Equal(8, Combo.instance.comboFactor);
		Assert.Equal(0, PlayerPrefs.GetInt("PlayOffQuantity") + PlayerPrefs.GetInt("MorayTimeQuantity") + PlayerPrefs.GetInt("ComboSmashQuantity"));
		Assert.Equal(1, PlayerPrefs.GetInt("UseItemInGame"));

		Shop("ok", "12");
		PlayerPrefs.SetInt("UseItemInGame", 0);
		// Before setPaying(true) a buy changes nothing: lives stay 3 for 60 frames.
		Buy();
		Assert.False(Host.Until(() => Life.instance.life != 3, 60));
		GoogleIAB.setPaying(true);
		// The first paid fish-life buy takes lives to 6 with 5 icons lit, sets UseItemInGame and
		// consumes the product; the next takes them to 7.
		Buy();
		Until(() => Life.instance.life == 6);
		Assert.Equal(5, Lit(Host.Find<LifeUI>("LifeUI").lifes));
		Assert.Equal(1, PlayerPrefs.GetInt("UseItemInGame"));
		Assert.Contains("com.bradavik.bubblefishes.fishlife", GoogleIAB.consumed);
		Buy();
		Until(() => Life.instance.life == 7);

		// The BCoin SlowSpeed buy halves the ball's minimum speed from 15 to 7.5; 7201 frames is
		// just over 120 s at 1/60 s per frame, and then the speed is back at 15. Closed counts 3:
		// two fish-life buys and this one.
		Ball ball = paddle.GetComponentInChildren<Ball>();
		BuyBCoin();
		Until(() => ball.minSpeed == 7.5f);
		Assert.EndsWith("FB_ID=100 Item_ID=51003", Host.Sent("BuyItemByPoint2"));
		Assert.Equal(3, closed.played);
		Engine.Step(7201);
		Assert.Equal(15f, ball.minSpeed);

		PrefabManager pm = PrefabManager.instance;
		pm.crabPrefab = pm.starfishPrefab = pm.seaUrchinPrefab = pm.conchPrefab = pm.morayPrefab;
		Bubble[] bubbles = new Bubble[20];
		for (int i = 0; i < 20; i++)
		{
			bubbles[i] = ((GameObject)Object.Instantiate(pm.bubblePrefab, new Vector3(i - 10f, 8f, 0f), Quaternion.identity)).GetComponent<Bubble>();
			bubbles[i].fishType = BubbleFishDefinition.eFishType.Clownfish;
		}
		// With twenty clownfish bubbles placed, a random buff bought with BCoin is expected to
		// turn between 5 and 11 of them into a lower fish type.
		bcoin.type = BubbleFishDefinition.eItemType.RandomBuff;
		BuyBCoin();
		Until(() => closed.played == 4);
		int buffed = Array.FindAll(bubbles, b => b.fishType < BubbleFishDefinition.eFishType.Clownfish).Length;
		Assert.InRange(buffed, 5, 11);
	}

	[Fact]
	public void RefusedPaymentsSayWhy()
	{
		Open();
		// With verify refused and point -1, fish life shows the connection message and BCoin
		// reports too little; lives, ball speed and the close count stay unchanged.
		Shop("refused", "-1");
		GoogleIAB.setPaying(true);
		Buy();
		Until(() => Host.Find<VerifyFail>("VerifyFail").text.text == "Please check your connection!");
		BuyBCoin();
		Until(() => bcoin.txb_Info.text == "Your   BCoin   is   not   enough!!!");
		Assert.Equal(3, Life.instance.life);
		Assert.Equal(15f, paddle.GetComponentInChildren<Ball>().minSpeed);
		Assert.Equal(0, closed.played);
	}

	[Fact]
	public void HiddenSceneAndHundredTaps()
	{
		Open();
		HideScene hide = Add<HideScene>("Camera", h => h.gameObject.AddComponent<Rigidbody>().useGravity = false);
		MovingPlate plate = Add<MovingPlate>("Plate", m => { m.gameObject.AddComponent<Rigidbody>().isKinematic = true; m.direction = Vector3.right; m.distance = 5f; });
		// After 120 frames a GUI click at (150, 150) enters HideScene and stops the moving plate;
		// a second click sets the camera moving at about 1 unit per second, and Back returns to
		// Start with the plate moving again past x 0.4.
		Engine.Step(120);
		Engine.ClickGUI(new Vector2(150f, 150f));
		Engine.Step();
		Assert.Equal(S.HideScene, GameManager.gameState);
		Vector3 at = plate.transform.position;
		Engine.Step(30);
		Assert.Equal(at, plate.transform.position);
		Engine.ClickGUI(new Vector2(150f, 150f));
		Engine.Step(30);
		Assert.InRange(hide.rigidbody.velocity.x, 0.95f, 1.05f);
		hide.SendMessage("Back");
		Engine.Step(30);
		Assert.InRange(hide.rigidbody.velocity.x, 0.95f, 1.05f);
		Assert.Equal(S.Start, GameManager.gameState);
		Assert.True(plate.transform.position.x > 0.4f);

		// The sprite reads BG_1-2 before each of 101 taps and becomes GameFail_Fish after the
		// last, playing swim and setting HundredTap.active. A blur added afterwards turns the
		// first one off and stays enabled itself.
		HundredTap.active = false;
		MotionBlur blur = Add<HundredTapBlur>("Blur", b => b.gameObject.AddComponent<MotionBlur>()).GetComponent<MotionBlur>();
		HundredTap fish = Add<HundredTap>("Fish", t => Scenes.Sprites(t.gameObject, "swim"));
		Engine.Step();
		tk2dUIItem button = Button(fish.gameObject, "OnClick");
		for (int i = 0; i < 101; i++)
		{
			Assert.Equal("BG_1-2", fish.GetComponent<tk2dSprite>().CurrentSprite.name);
			Host.Click(button);
			Engine.Step();
		}
		Assert.Equal("GameFail_Fish", fish.GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.True(fish.GetComponent<tk2dSpriteAnimator>().IsPlaying("swim") && HundredTap.active);
		MotionBlur kept = Add<HundredTapBlur>("Blur 2", b => b.gameObject.AddComponent<MotionBlur>()).GetComponent<MotionBlur>();
		Engine.Step();
		Assert.False(blur.enabled);
		Assert.True(kept.enabled);
	}

	/// <summary>
	/// Prefix of the achievement URLs that prefs are keyed by.
	/// </summary>
	const string Ach = "http://www.score-server.example/StaticHtml/bfish_shop/";
}
