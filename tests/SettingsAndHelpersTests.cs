/*
 * Tests the menu and helper components by wiring them to tk2d buttons or sending them messages
 * directly. It then checks sprites, colors, saved prefs, the audio log, console output, recorded
 * Android bridge calls and drawn gizmos. The settings test runs as one sequence, so the mute,
 * reset and initial data steps see the state earlier steps left. Out captures console text around
 * an action, Button builds a clickable object whose click message goes to its own components, and
 * Click drives it through Host.Click. Each test begins with Host.Load or Host.Reset.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsAndHelpersTests
{
	/// <summary>
	/// Counts PlayAll messages, so the quit test can tell how often the dialog was opened.
	/// </summary>
	public class Dialog : MonoBehaviour
	{
		public int shown;

		void PlayAll()
		{
			shown++;
		}
	}

	/// <summary>
	/// The old writer is restored in finally, so an assertion that fails inside the action still
	/// leaves console output going where it went before.
	/// </summary>
	static string Out(Action a)
	{
		StringWriter w = new StringWriter();
		TextWriter o = Console.Out;
		Console.SetOut(w);
		try
		{
			a();
		}
		finally
		{
			Console.SetOut(o);
		}
		return w.ToString();
	}

	/// <summary>
	/// The item sends the click message to its own object, so the component of type t on it
	/// receives it; for example, MusicController gets ChangeMusic.
	/// </summary>
	static tk2dSprite Button(string name, Type t, string message)
	{
		GameObject g = new GameObject(name, typeof(tk2dSprite), t, typeof(tk2dUIItem));
		g.GetComponent<tk2dUIItem>().sendMessageTarget = g;
		g.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = message;
		return g.GetComponent<tk2dSprite>();
	}

	static void Click(Component c, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			Host.Click(c.GetComponent<tk2dUIItem>());
		}
	}

	static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// Joins enabled, time, speed and wrapMode so one string comparison covers all four, as in
	/// "True 1 -2 Loop".
	/// </summary>
	static string State(AnimationState s)
	{
		return s.enabled + " " + s.time + " " + s.speed + " " + s.wrapMode;
	}

	[Fact]
	public void SettingsMenu()
	{
		Host.Load("Stage 1");
		AudioManager am = AudioManager.instance;
		tk2dSprite music = Button("Music", typeof(MusicController), "ChangeMusic");
		tk2dSprite fx = Button("SoundFX", typeof(SoundFXController), "ChangeSoundFX");
		tk2dSprite help = Button("Help", typeof(Help), "OnClick");
		help.GetComponent<Help>().sprite = help;
		// One frame lets the new buttons start before they are clicked.
		Engine.Step();
		Click(music);
		Click(fx);
		Assert.Equal(Color.gray, music.color);
		Assert.Equal(Color.gray, fx.color);
		// Once muted, Play records nothing in AudioSource.played.
		Assert.True(am.music.mute && am.soundFX.mute);
		AudioSource.played.Clear();
		am.Play("Monster_hit");
		Assert.Empty(AudioSource.played);
		// Five clicks move the help page from Help1 to Help6, and a sixth wraps back to Help1.
		Click(help, 5);
		Assert.Equal("Help6", help.CurrentSprite.name);
		Click(help);
		Assert.Equal("Help1", help.CurrentSprite.name);

		FacebookAndroid.loginWithReadPermissions(null);
		Engine.Step();
		new GameObject("FB", typeof(FBLoginController));
		PlayerPrefs.SetInt("Level 1-1 Star", 3);
		// Reset ends the session, sets Music, SoundFX and the level's stars to 0, and empties
		// FBID. One click on the effects button then turns sound back on and turns the button
		// white.
		Click(Button("Reset", typeof(ResetProgress), "PlayAll"));
		Assert.False(FacebookAndroid.isSessionValid());
		Assert.Equal("0 0 0 ", PlayerPrefs.GetInt("Music", 1) + " " + PlayerPrefs.GetInt("SoundFX", 1) + " " + PlayerPrefs.GetInt("Level 1-1 Star") + " " + PlayerPrefs.GetString("FBID", ""));
		Click(fx);
		am.Play("Monster_hit");
		Assert.Equal(new[] { "Monster_hit" }, AudioSource.played);
		Assert.Equal(Color.white, fx.color);

		new GameObject("Init", typeof(InitialData));
		PlayerPrefs.SetInt("Pearl1Quantity", 1);
		// The first InitialData writes a target score of 50. The second keeps the changed 77 and
		// raises Pearl1Quantity from 1 to 3.
		Assert.Equal(50, PlayerPrefs.GetInt("Level 1-1 Target Score"));
		PlayerPrefs.SetInt("Level 1-1 Target Score", 77);
		new GameObject("Init", typeof(InitialData));
		Assert.Equal(3, PlayerPrefs.GetInt("Pearl1Quantity"));
		Assert.Equal(77, PlayerPrefs.GetInt("Level 1-1 Target Score"));

		GameObject bg = new GameObject("Background");
		bg.SetActive(false);
		GameObject menu = new GameObject("Quit Dialog", typeof(Dialog));
		menu.AddComponent<QuitGame>().backgrounds = new[] { bg };
		// Escape is pressed once while the background is inactive and once after it is active, and
		// PlayAll arrives only once in total.
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		bg.SetActive(true);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.Equal(1, menu.GetComponent<Dialog>().shown);
		tk2dUIItem yes = new GameObject("Yes", typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
		yes.sendMessageTarget = menu;
		yes.SendMessageOnClickMethodName = "Quit";
		// Quit is checked through console output, which must contain Application.Quit.
		Assert.Contains("Application.Quit", Out(() => Host.Click(yes)));
	}

	[Fact]
	public void AnimationHelpers()
	{
		Host.Reset();
		// One Animation with open and close clips is shared by every helper here, so each step
		// sees which clip the previous one left enabled.
		Animation a = Scenes.Clip(new GameObject("Panel"), "open", "close");
		GameObject[] t = { a.gameObject };
		string[] open = { "open" };
		AnimationPlayer p = Add<AnimationPlayer>();
		p.targets = t;
		p.stringNames = open;
		AnimationPlayerSimple s = Add<AnimationPlayerSimple>();
		s.targets = t;
		s.stringNames = new[] { "close" };
		string warned = Out(() =>
		{
			p.SendMessage("UIAnimationEventController", "gotoAndPlay");
			Assert.True(a["open"].enabled);
			s.SendMessage("UIAnimationEventController1", "gotoAndPlay");
			Assert.True(a["close"].enabled && !a["open"].enabled);
			a.enabled = false;
			p.SendMessage("justPlay");
			Assert.True(a.enabled && a["open"].enabled);
			s.SendMessage("justPlay");
			Assert.True(a["close"].enabled);
			p.SendMessage("UIAnimationEventController", "stop");
			s.SendMessage("UIAnimationEventController1", "stop");
		});
		// The whole block is expected to write the null-name warning exactly twice.
		Assert.Equal(2, warned.Split("AnimationEvent's name is null").Length - 1);

		UIAnimationEventController2 c2 = Add<UIAnimationEventController2>();
		c2.targets = t;
		c2.stringNames = open;
		c2.wrapMode = new[] { WrapMode.Loop };
		// justPlayBack starts at time 1 with speed -2. After 30 frames, justPlay restarts at time
		// 0 with speed 1, both in Loop.
		c2.SendMessage("justPlayBack");
		Assert.Equal("True 1 -2 Loop", State(a["open"]));
		Engine.Step(30);
		c2.SendMessage("justPlay");
		Assert.Equal("True 0 1 Loop", State(a["open"]));
		UIAnimationEventController21 c21 = Add<UIAnimationEventController21>();
		c21.targets = t;
		c21.stringNames = new[] { "close" };
		c21.wrapMode = new[] { WrapMode.ClampForever };
		// PlaySpeed and PlayBackSpeed replace those speeds with 3 and -4, and gotoAndPlay applies
		// ClampForever to the whole Animation.
		c21.PlaySpeed = new[] { 3f };
		c21.PlayBackSpeed = new[] { -4f };
		c21.SendMessage("UIAnimationEventController", "gotoAndPlay");
		Assert.Equal(WrapMode.ClampForever, a.wrapMode);
		c21.SendMessage("justPlayBack");
		Assert.Equal("True 1 -4 ClampForever", State(a["close"]));
		c21.SendMessage("justPlay");
		Assert.Equal("True 0 3 ClampForever", State(a["close"]));

		GameObject box = new GameObject("Box");
		UIOnOff1 onOff = Add<UIOnOff1>();
		onOff.targetsOpen = onOff.targetsClose = new[] { box };
		onOff.targetBooleanOpen = new[] { true };
		onOff.targetBooleanClose = new[] { false };
		UIAnimationEventController3 c3 = Add<UIAnimationEventController3>();
		c3.targets = t;
		c3.stringNames1 = open;
		c3.targetsController = new[] { onOff.gameObject };
		c3.stringNames2 = new[] { "UIOnOffTargetClose" };
		// Index 0 plays the open clip and sends UIOnOffTargetClose to the on-off object, which
		// deactivates the box; c4 sends the open and close names the same way.
		c3.SendMessage("PlayAnimationEventController", (object)0);
		Assert.True(a["open"].enabled && !box.activeSelf);
		UIAnimationEventController4 c4 = Add<UIAnimationEventController4>();
		c4.targetsControllerOpen = c4.targetsControllerClose = c3.targetsController;
		c4.stringNamesOpen = new[] { "UIOnOffTargetOpen" };
		c4.stringNamesClose = c3.stringNames2;
		c4.SendMessage("ControllerPlayOpen");
		Assert.True(box.activeSelf);
		c4.SendMessage("ControllerPlayClose");
		Assert.False(box.activeSelf);
		c4.SendMessage("PlayAnimationEventController", (object)0);
		Assert.True(box.activeSelf);
		ObjectActiveSetter setter = Add<ObjectActiveSetter>();
		setter.targets = box;
		// The active state is passed as a string, "false" or "true".
		setter.SendMessage("UIOnOff", "false");
		Assert.False(box.activeSelf);
		setter.SendMessage("UIOnOff", "true");
		Assert.True(box.activeSelf);
	}

	[Fact]
	public void AdButtonOpensAdways()
	{
		Host.Reset();
		Add<test>();
		// A click at (300, 300) makes no bridge call. One at (100, 100) records the class lookup,
		// the current activity read, the object construction and the open call, in that order.
		Engine.ClickGUI(new Vector2(300, 300));
		Engine.Step();
		Assert.Empty(AndroidJavaObject.calls);
		Engine.ClickGUI(new Vector2(100, 100));
		Engine.Step();
		Assert.Equal(new[] { "class com.unity3d.player.UnityPlayer", "GetStatic com.unity3d.player.UnityPlayer.currentActivity", "new com.welrizo.adways.Ad(com.unity3d.player.UnityPlayer.currentActivity)", "Call com.welrizo.adways.Ad.Open(YOUR_ADWAYS_APP_ID)" }, AndroidJavaObject.calls);
	}

	[Fact]
	public void EditorAndBridgeHelpers()
	{
		Host.Load("Level 1-1");
		PrefabManager pm = PrefabManager.instance;
		foreach (string k in "Crab Starfish Moray SeaUrchin Conch Bubble Clownfish Squid TropicalFish Blowfish Monster".Split(' '))
		{
			// Each name maps to a field named with its first letter lowered plus Prefab, for
			// example SeaUrchin to seaUrchinPrefab, and GetPrefab must return that field's object.
			System.Reflection.FieldInfo f = typeof(PrefabManager).GetField(char.ToLower(k[0]) + k.Substring(1) + "Prefab");
			f.SetValue(pm, new GameObject(k));
			Assert.Same(f.GetValue(pm), pm.GetPrefab(k));
		}
		// A name with no matching field gives null.
		Assert.Null(pm.GetPrefab("Shark"));
		PrefabManager.instance = null;
		Engine.Step();
		Assert.Null(PrefabManager.instance);
		// While playing, the cleared instance stays null; once playing is off, a single step sets
		// it back to pm.
		Engine.SetPlaying(false);
		Engine.Step();
		Assert.Same(pm, PrefabManager.instance);

		LockPosition l = Add<LockPosition>();
		l.gameObject.AddComponent<Point>();
		l.locked = true;
		l.transform.position = new Vector3(1f, 2f, 0f);
		Engine.Step();
		l.SendMessage("OnDrawGizmos");
		l.transform.position = Vector3.zero;
		l.SendMessage("OnDrawGizmos");
		l.locked = false;
		l.SendMessage("OnDrawGizmos");
		l.transform.position = Vector3.zero;
		l.SendMessage("OnDrawGizmos");
		// While locked, each gizmo pass draws the recorded (1, 2, 0) and moves the object back
		// there, so the third pass still draws it. After unlocking, moving to zero is drawn at
		// zero.
		Assert.Equal(new[] { "DrawWireSphere (1.0, 2.0, 0.0) 0.25", "DrawWireSphere (1.0, 2.0, 0.0) 0.25", "DrawWireSphere (1.0, 2.0, 0.0) 0.25", "DrawWireSphere (0.0, 0.0, 0.0) 0.25" }, Gizmos.drawn);

		Engine.SetPlaying(true);
		GameObject b = new GameObject("NGUI Button", typeof(tk2dUIItem), typeof(ButtonInterface));
		tk2dUIItem item = b.GetComponent<tk2dUIItem>();
		int downs = 0;
		item.OnDown += () => downs++;
		tk2dSprite help = Button("Help", typeof(Help), "");
		help.GetComponent<Help>().sprite = help;
		item.sendMessageTarget = help.gameObject;
		item.SendMessageOnClickMethodName = "OnClick";
		Engine.Step();
		// Back in play mode, one step destroys the LockPosition object.
		Assert.True(l == null);
		// The press pair raises OnDown once, and the click forwards OnClick to the help sprite,
		// advancing it to Help2.
		b.SendMessage("OnPress", true);
		b.SendMessage("OnPress", false);
		b.SendMessage("OnClick");
		Assert.Equal(1, downs);
		Assert.Equal("Help2", help.CurrentSprite.name);
	}
}
