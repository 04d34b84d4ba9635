/*
 * Drives the game's Facebook and score-server features end to end. Each test resets the world
 * through Host, seeds PlayerPrefs, builds UI objects under an inactive root and points HttpClient
 * at a local server that answers from files named in Host.Serve. It then clicks buttons or sends
 * messages and checks the server's request log, PlayerPrefs and which objects are active. The
 * statics root and Host.server are shared between tests, which relies on the assembly-wide setting
 * that turns off parallel test runs. Has and Host.Until step frames while background requests
 * finish, so the assertions after them see completed work.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FacebookTests
{
	/// <summary>
	/// Facebook id the tests log in as; it is compared with FBController.fbID, the FBID pref and
	/// the fb_uid values in logged requests.
	/// </summary>
	const string Me = "100000000000001";

	/// <summary>
	/// Counts PlayAll messages, so a test can check how often the game asked an animation object to
	/// play; SendMessage reaches it by name, so it can stay private.
	/// </summary>
	public class Anim : MonoBehaviour
	{
		public int n;

		void PlayAll()
		{
			n++;
		}
	}

	/// <summary>
	/// Parent of every object built by Go; Stage recreates it and leaves it inactive until the test
	/// has wired the components' fields.
	/// </summary>
	static GameObject root;

	/// <summary>
	/// Builds a named object with the given components under root, so root must come from this
	/// test's Stage.
	/// </summary>
	static GameObject Go(string name, params Type[] t)
	{
		return Scenes.Make(name, root.transform, t);
	}

	static Anim A(string name)
	{
		return Go(name, typeof(Anim)).GetComponent<Anim>();
	}

	/// <summary>
	/// A button whose release sends method to target by SendMessage, as tk2dUIItem.Release does
	/// when both are set; Host.Click presses and releases it.
	/// </summary>
	static tk2dUIItem Button(string name, GameObject target, string method)
	{
		tk2dUIItem b = Go(name, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
		b.sendMessageTarget = target;
		b.SendMessageOnClickMethodName = method;
		return b;
	}

	// Stage 1 loaded with these prefs, an inactive root to build into.
	static void Stage(params object[] prefs)
	{
		// Reset comes first so the prefs below are set on the fresh world.
		Host.Reset();
		// prefs alternates key and value: an int value goes through SetInt and any other value is
		// cast to string, so Stage("Oxygen", 3, "NextOxygen", "x") gives an int Oxygen of 3 and a
		// string NextOxygen. A value of another type throws InvalidCastException, and an odd count
		// throws on the missing value.
		for (int i = 0; i < prefs.Length; i += 2)
		{
			if (prefs[i + 1] is int)
				PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
			else
				PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
		}
		// One frame runs after the load so the scene's objects have started before the test builds
		// its own.
		Application.LoadLevel("Stage 1");
		Engine.Step();
		root = new GameObject("UI");
		root.SetActive(false);
	}

	/// <summary>
	/// Everything the local server has recorded, one line per request, joined so Contains can
	/// search all of it at once.
	/// </summary>
	static string Log()
	{
		return string.Join("\n", Host.server.Lines());
	}

	/// <summary>
	/// Steps up to 3000 frames until every part appears somewhere in the log and returns false on
	/// timeout, so callers wrap it in Assert.True; parts may sit in different lines and in any
	/// order.
	/// </summary>
	static bool Has(params string[] parts)
	{
		return Host.Until(() => parts.All(Log().Contains), 3000);
	}

	/// <summary>
	/// fbID is set directly afterwards, so the tests using this do not need a served me response to
	/// learn the id.
	/// </summary>
	static void LogIn()
	{
		FacebookAndroid.loginWithReadPermissions(null);
		Engine.Step();
		FBController.fbID = Me;
	}

	[Fact]
	public void LoginAndLogout()
	{
		Stage();
		// The me answer gives the id the login flow reads; the friend-level answer lets
		// FriendsLevel finish and write the friendsLevel.fl file checked further down.
		Host.Serve("me", "{\"id\":\"" + Me + "\"}", "game_readBFishFriendLevel", "{\"body\":[{\"LEVEL\":\"1-1\",\"FB_UID\":\"7\"}]}");
		FBLoginController fb = Go("FB", typeof(FBLoginController)).GetComponent<FBLoginController>();
		tk2dUIItem login = Button("Login", fb.gameObject, "Login");
		tk2dUIItem logout = Button("Logout", fb.gameObject, "Logout");
		// Two login buttons, so the later checks cover hiding and showing both, not only the
		// clicked one.
		fb.loginButtons = new[] { login.gameObject, Go("Login 2") };
		fb.likeButton = Go("Like");
		Anim ok = A("Ok"), fail = A("Fail"), wait = A("Wait");
		fb.connectSuccess = ok.gameObject;
		fb.connectFail = fail.gameObject;
		fb.connecting = wait.gameObject;
		ObjectInitial oi = Go("OI", typeof(ObjectInitial)).GetComponent<ObjectInitial>();
		oi.txb_Clear = new tk2dTextMesh[0];
		oi.obj_Hidden = new[] { Go("Friends") };
		oi.obj_Logout_Show = new[] { Go("Hint") };
		ShowButton sb = Go("SB", typeof(ShowButton)).GetComponent<ShowButton>();
		sb.o_EnableButton = new[] { Go("Invite") };
		sb.o_DisableButton = new[] { Go("Connect") };
		AskOxygen ask = Go("Ask", typeof(AskOxygen)).GetComponent<AskOxygen>();
		ask.askButton = Go("Ask Button");
		ask.connectObject = Go("Ask Connect");
		Go("FriendsLevel", typeof(FriendsLevel));
		// Activating root wakes every wired component together; one frame later the assert checks
		// the logged-out layout: login shown, like and ask hidden, connect prompt shown, invite
		// hidden.
		root.SetActive(true);
		Engine.Step();
		Assert.True(login.gameObject.activeSelf && !fb.likeButton.activeSelf && !ask.askButton.activeSelf && ask.connectObject.activeSelf && !sb.o_EnableButton[0].activeSelf);

		// The connecting animation must play at once, before any response arrives, so wait.n is 1
		// straight after the click.
		Host.Click(login);
		Assert.Equal(1, wait.n);
		// The CONNECT line shows the request went through the proxy, since HttpClient.DefaultProxy
		// points at the local server; the score read carries the id from the me answer.
		Assert.True(Has("CONNECT gameserver.example:443", "readBFishScore fb_uid=" + Me));
		// No request may carry the access token.
		Assert.DoesNotContain("fb_token", Log());
		// Concatenating checks in one assert that both the static id and the saved FBID pref equal
		// Me.
		Assert.Equal(Me + Me, FBController.fbID + PlayerPrefs.GetString("FBID", ""));
		Assert.Equal(1, ok.n);
		Assert.True(!fb.loginButtons.Any(b => b.activeSelf) && ask.askButton.activeSelf && !ask.connectObject.activeSelf);
		oi.SendMessage("LoginAndLogout");
		// Turning the ShowButton object off and on reruns its enable handling, so it picks up the
		// logged-in state.
		sb.gameObject.SetActive(false);
		sb.gameObject.SetActive(true);
		Assert.True(oi.obj_Hidden[0].activeSelf && !oi.obj_Logout_Show[0].activeSelf && sb.o_EnableButton[0].activeSelf && !sb.o_DisableButton[0].activeSelf);

		// isDone is polled because the friend-level download runs on a background task; the saved
		// file must exist once it is done.
		string fl = Application.persistentDataPath + "/friendsLevel.fl";
		Assert.True(Host.Until(() => FriendsLevel.isDone) && File.Exists(fl));
		// Logout must bring back every login button, delete the saved file and end the session.
		Host.Click(logout);
		Assert.True(fb.loginButtons.All(b => b.activeSelf) && !File.Exists(fl) && !FacebookAndroid.isSessionValid());
		// The "x" default shows the FBID pref is set to empty rather than deleted; fbID may be
		// null or empty, since concatenation turns null into an empty string.
		Assert.Equal("", PlayerPrefs.GetString("FBID", "x") + FBController.fbID);
		oi.SendMessage("LoginAndLogout");
		Assert.True(!oi.obj_Hidden[0].activeSelf && oi.obj_Logout_Show[0].activeSelf);

		// Login again, then a failure reported directly: the fail animation plays once, the
		// success count stays at 1 from the first login, and the logged-out layout returns after
		// three frames.
		Host.Click(login);
		FacebookManager.loginFailed("denied");
		Engine.Step(3);
		Assert.Equal(1, fail.n);
		Assert.Equal(1, ok.n);
		Assert.True(login.gameObject.activeSelf && !ask.askButton.activeSelf && ask.connectObject.activeSelf && !FacebookAndroid.isSessionValid());
	}

	[Fact]
	public void SyncAllMergesBothWays()
	{
		// Achievement key served by the achievement-log read; SyncAll is expected to write it back
		// as an achievement record.
		const string Key = "http://www.score-server.example/StaticHtml/bfish_shop/combo_5.html";
		// Local scores: 1-1 with 500 beats the server's 100, 1-2 with 10 loses to the server's
		// 900, 1-3 and 5-2 exist only locally, and 1-4 exists only on the server.
		Stage("Level 1-1 Score", 500, "Level 1-1 Star", 2, "Level 1-2 Score", 10, "Level 1-3 Score", 50, "Level 1-3 Star", 1, "Level 5-2 Score", 640);
		// COUNT comes as a number for 22001 and 22003, as a string for 22002, and is missing for
		// 31001 and 31003; PAGE_LIKED 1 marks the page as liked.
		Host.Serve("game_readBFishScore", "{\"body\":[{\"LEVEL\":\"1-1\",\"SCORE\":\"100\",\"STARS\":\"1\"},{\"LEVEL\":\"1-2\",\"SCORE\":\"900\",\"STARS\":\"3\"},{\"LEVEL\":\"1-4\",\"SCORE\":\"40000\",\"STARS\":\"2\"}]}",
			"game_readBFishItemRecord", "{\"body\":[{\"ITEM_NO\":\"22001\",\"COUNT\":2},{\"ITEM_NO\":\"22002\",\"COUNT\":\"1\"},{\"ITEM_NO\":\"22003\",\"COUNT\":3},{\"ITEM_NO\":\"31001\"},{\"ITEM_NO\":\"31003\"}]}",
			"game_readBFishAchieveLog", "{\"body\":[{\"KEY_URL\":\"" + Key + "\"}]}",
			"game_readBFishMemberInfo", "{\"body\":[{\"PAGE_LIKED\":\"1\"}]}");
		LogIn();
		FBLoginController fb = Go("FB", typeof(FBLoginController)).GetComponent<FBLoginController>();
		// No login buttons, so only the like button and the oxygen timer are checked here.
		fb.loginButtons = new GameObject[0];
		fb.likeButton = Go("Like");
		root.SetActive(true);
		Engine.Step();
		OxygenController o2 = Host.Find<OxygenController>("Oxygen");
		Assert.True(fb.likeButton.activeSelf && o2.time.text == "MAX");

		Synchronize.SyncAll();
		// Levels that are better or only present locally are written up with fb_uid, level, stars
		// and score; 5-2 has no Star pref, so it goes up with stars=0.
		Assert.True(Has("fb_uid=" + Me + " level=1-1 stars=2 score=500", "level=1-3 stars=1 score=50", "level=5-2 stars=0 score=640", "item_no=31001", "item_no=31003", "createBFishAchieveLog fb_uid=" + Me + " key_url=" + Key));
		// The served PAGE_LIKED of 1 sets FBLike to 1 and hides the like button.
		Assert.True(Host.Until(() => PlayerPrefs.GetInt("FBLike", 0) == 1));
		// 1-2 is not written up because the server's 900 beats the local 10; the server's values
		// come down instead.
		Assert.DoesNotContain("level=1-2", Log());
		// Expected: 1-2 takes the server's 900 and 3 stars, 1-4 appears with 40000, and the counts
		// 2, 1 and 3 of items 22001, 22002 and 22003 land in the id-prefixed Pearl, Chest and Ring
		// prefs, whether COUNT came as a number or a string.
		Assert.Equal(new[] { 900, 3, 40000, 2, 1, 3 }, new[] { "Level 1-2 Score", "Level 1-2 Star", "Level 1-4 Score", Me + "Pearl", Me + "Chest", Me + "Ring" }.Select(k => PlayerPrefs.GetInt(k, 0)));
		Assert.False(fb.likeButton.activeSelf);
		Assert.True(Host.Until(() => o2.time.text != "MAX"));

		// Second round: with the pref cleared and the server now reporting no like, the like
		// button must come back.
		PlayerPrefs.SetInt("FBLike", 0);
		Host.Serve("game_readBFishMemberInfo", "{\"body\":[{\"PAGE_LIKED\":\"0\"}]}");
		Synchronize.SyncAll();
		Assert.True(Host.Until(() => fb.likeButton.activeSelf));
	}

	[Fact]
	public void LikeGivesItemsAndRecords()
	{
		Stage();
		// An empty folder still starts a server, so requests are logged even though none has an
		// answer file.
		Host.Serve();
		LogIn();
		FBLike like = Go("FBLike", typeof(FBLike)).GetComponent<FBLike>();
		Anim ok = A("Ok");
		like.successAnimation = ok.gameObject;
		tk2dUIItem button = Button("Like Button", like.gameObject, "Like");
		root.SetActive(true);
		// Console is swapped around the click because the page opening is only seen as printed
		// Application.OpenURL output; restoring it before the asserts keeps later output on the
		// real console.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		Host.Click(button);
		Console.SetOut(console);
		Assert.Contains("Application.OpenURL https://www.facebook.com/100000000000000", printed.ToString());
		// One like gives one of each of the three items and sets FBLike.
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "MorayTimeQuantity", "PlayOffQuantity", "ComboSmashQuantity", "FBLike" }.Select(k => PlayerPrefs.GetInt(k, 0)));
		Assert.Equal(1, ok.n);
		Assert.True(Has("recordPageLike fb_uid=" + Me + " app_name=bubblefishes"));
	}

	[Fact]
	public void GiveUpRecordsAchievementsOnce()
	{
		// Loads a level scene directly instead of using Stage; fbID is set by hand, so no login is
		// needed.
		Host.Load("Level 1-1");
		Host.Serve();
		FBController.fbID = Me;
		AchievementUI ui = AchievementUI.instance;
		Anim popup = ui.popup.AddComponent<Anim>();
		GameObject give = new GameObject("Give Up", typeof(GiveUp));
		// Thirteen give-ups: after the twelfth the Fail pref goes back to 0, so the thirteenth
		// counts from 1 again and must not show the already recorded out_fish-1 a second time.
		// That leaves four popups, for 1, 3, 10 and 12.
		for (int i = 0; i < 13; i++)
		{
			give.SendMessage("PlayAll");
			if (i == 11)
				PlayerPrefs.SetInt("Fail", 0);
		}
		Assert.Equal(4, popup.n);
		Assert.Equal("out_fish-12", ui.text.text);
		string key = "http://www.score-server.example/StaticHtml/bfish_shop/out_fish-";
		Assert.True(Has(key + "1.html", key + "3.html", key + "10.html", key + "12.html"));
		Engine.Step(20);
		// Twenty more frames let late requests land; there must still be exactly four achievement
		// records, one per threshold.
		Assert.Equal(4, Host.server.Lines().Count(l => l.Contains("createBFishAchieveLog fb_uid=" + Me + " key_url=" + key)));
		// Each recorded achievement is remembered in a pref keyed by its URL.
		Assert.Equal(1, PlayerPrefs.GetInt(key + "10.html", 0));
	}

	[Fact]
	public void LevelTargetScoreCallsTheServer()
	{
		// No scene is loaded; the reset alone gives an empty world for a bare LevelTargetScore.
		Host.Reset();
		FBController.fbID = "7";
		// The gift-list answer is not JSON; the test still expects all five requests to be made
		// and the texts filled from the other answers.
		Host.Serve("game_readBFishNearScore", "{\"body\":[{\"FB_UID\":\"2\",\"SCORE\":\"1500\"}]}",
			"game_readBFishHiFiveScore", "{\"body\":[" + Rank("2", "900", "1", "Ann") + "," + Rank("7", "800", "2", "Me") + "]}",
			"game_readBFishGiftList", "oops", "game_verifyIabAndroid", "{\"body\":5}");
		LevelTargetScore lts = new GameObject("Target").AddComponent<LevelTargetScore>();
		tk2dTextMesh[] t = new tk2dTextMesh[5];
		for (int i = 0; i < 5; i++)
			t[i] = Scenes.Text("Text " + i, lts.transform);
		lts.tkText1 = t[0];
		lts.tkText2 = t[1];
		lts.ttmRootDBFName = t[2];
		lts.ttmRootDBFRank = t[3];
		lts.ttmRootDBFScore = t[4];
		// All five coroutines start at once and their requests run on background tasks, so they
		// can reach the server in any order, which Has allows.
		lts.StartCoroutine(lts.GetTargetScore("Level 1-1"));
		lts.StartCoroutine(lts.GetTop5("Level 2-3"));
		lts.StartCoroutine(lts.GetMessage("7"));
		lts.StartCoroutine(lts.AcceptGift("7", "2", "22001"));
		lts.StartCoroutine(lts.VerifyAndroidIAB("{}", "sig"));
		Assert.True(Has("readBFishNearScore level=1-1 fb_uid=7", "readBFishHiFiveScore fb_uid=7 level=2-3", "listBFishGiftRequest receiver_fb_uid=7",
			"openBFishGift receiver_fb_uid=7 sender_fb_uid=2 gift_no=22001", "verifyIabAndroid public_key=YOUR_GOOGLE_PLAY_PUBLIC_KEY purchase_data={} signature=sig"));
		// Waits for the player's own row (FB_UID 7, score 800), then checks all five texts: the
		// near score 1500 fills both target texts, and the top-five row for id 7 gives name Me,
		// position 2 and score 800.
		Assert.True(Host.Until(() => t[4].text == "800"));
		Assert.Equal(new[] { "Target:1500", "Target:1500", "Me", "2", "800" }, t.Select(x => x.text));
	}

	[Fact]
	public void RequestsInbox()
	{
		// Oxygen starts at 3, so accepting the one oxygen gift must raise it to 4.
		Stage("Oxygen", 3, "NextOxygen", DateTime.Now.ToString());
		// Five requests: r1 and r2 carry the same data from the same sender, r3 and r4 come from
		// sender 3, and r5 has no data. The dialog answer reports a request sent to friend 3.
		Host.Serve("me_apprequests", "{\"data\":[" + Req("r1", "111001", "2", "Ann") + "," + Req("r2", "111001", "2", "Ann") + "," + Req("r3", "122001", "3", "Bob") + "," + Req("r4", "211001", "3", "Bob") + ",{\"id\":\"r5\",\"from\":{\"id\":\"4\"}}]}",
			"dialog_apprequests", "fbconnect://success?request=900&to%5B0%5D=3");
		LogIn();
		// One row holding every component FBRequest and its checkbox use; after Engine.Prefab it
		// serves as requestPrefab, the model each inbox row is built from.
		GameObject row = new GameObject("Request", typeof(FBRequest), typeof(UIButton), typeof(UIDragCamera), typeof(UICheckbox), typeof(tk2dSprite), typeof(UISlicedSprite), typeof(MeshRenderer));
		FBRequest p = row.GetComponent<FBRequest>();
		p.title = Scenes.Text("Title", row.transform);
		p.message = Scenes.Text("Message", row.transform);
		p.itemSprite = row.GetComponent<tk2dSprite>();
		p.background = row.GetComponent<UISlicedSprite>();
		p.photo = row.GetComponent<MeshRenderer>();
		row.GetComponent<UICheckbox>().eventReceiver = row;
		row.GetComponent<UICheckbox>().functionName = "SetState";
		Engine.Prefab(row);
		UnReadRequests inbox = Go("Requests", typeof(UITable), typeof(UnReadRequests), typeof(CheckAll)).GetComponent<UnReadRequests>();
		inbox.unReadCount = Scenes.Text("Unread", root.transform);
		inbox.requestPrefab = p;
		inbox.requestTable = inbox.GetComponent<UITable>();
		inbox.draggbleCamera = Go("Camera", typeof(UIDraggableCamera)).GetComponent<UIDraggableCamera>();
		Anim mail = A("Mail");
		inbox.mailButton = mail.gameObject;
		UICheckbox all = Go("Check All", typeof(UICheckbox)).GetComponent<UICheckbox>();
		all.eventReceiver = inbox.gameObject;
		all.functionName = "Check";
		GameObject accept = Go("Accept", typeof(AcceptRequest));
		accept.GetComponent<AcceptRequest>().requestTable = inbox.gameObject;
		FBDialog dialog = Go("Dialog", typeof(FBDialog)).GetComponent<FBDialog>();
		dialog.backgroundMask = Go("Mask");
		root.SetActive(true);

		FBRequest[] rows = null;
		// Rows fill in after the response arrives, so the poll waits for three rows and a title on
		// the last.
		Assert.True(Host.Until(() => (rows = inbox.GetComponentsInChildren<FBRequest>()).Length == 3 && rows[2].title.text != "", 3000));
		Assert.Equal("3", inbox.unReadCount.text);
		Assert.Equal(1, mail.n);
		// r2, which repeats r1, and r5, which has no data, are deleted in one batch, leaving three
		// rows.
		Assert.True(Has("batch=[{\"method\":\"DELETE\",\"relative_url\":\"r2\"},{\"method\":\"DELETE\",\"relative_url\":\"r5\"}]"));
		// Rows keep the order r1, r3, r4; their titles, sprites and background colours follow each
		// request's data.
		Assert.Equal(new[] { "You got a gift!", "Some one help you!", "I need an oxygen bottle!" }, rows.Select(r => r.title.text));
		Assert.Equal("^CFFFF00FFAnn^C000000FF send you an oxygen bottle.", rows[0].message.text);
		Assert.Equal(new[] { "Oxygen", "Pearl", "Oxygen" }, rows.Select(r => r.itemSprite.CurrentSprite.name));
		Assert.Equal(new Color(251f / 255f, 237f / 255f, 105f / 255f), rows[0].background.color);
		Assert.Equal(Color.white, rows[2].background.color);

		// After the first Check All click, Accept acts on nothing: no gift opened, no dialog, all
		// three rows kept. The second click makes Accept handle all three.
		all.SendMessage("OnClick");
		accept.SendMessage("OnClick");
		Engine.Step(20);
		Assert.True(Log().IndexOf("openBFishGift") < 0 && Log().IndexOf("dialog") < 0 && inbox.transform.childCount == 3);
		all.SendMessage("OnClick");
		accept.SendMessage("OnClick");
		// Oxygen goes from 3 to 4 and the pearl count from 0 to 1; the mask stays up while the
		// reply dialog is open.
		Assert.Equal("4", Host.Find<OxygenController>("Oxygen").oxygen.text);
		Assert.Equal(1, PlayerPrefs.GetInt(Me + "Pearl", 0));
		Assert.True(dialog.backgroundMask.activeSelf);
		// Accepting opens gift 11001 from sender 2 and gift 22001 from sender 3, records the item,
		// answers r4 through a dialog to friend 3 with a reply record, and names r1, r3 and r4 in
		// a later request.
		Assert.True(Has("openBFishGift sender_fb_uid=2 receiver_fb_uid=" + Me + " gift_no=11001", "openBFishGift sender_fb_uid=3 receiver_fb_uid=" + Me + " gift_no=22001",
			"writeBFishItemRecord fb_uid=" + Me + " item_no=22001", "dialog/apprequests?to=3&", "data=111001", "replyBFishGiftRequest sender_fb_uid=" + Me + " receiver_fb_uid=3 gift_no=11001",
			"\"r1\"", "\"r3\"", "\"r4\""));
		// The rows are removed, the unread count drops to 0 and the mask hides.
		Assert.True(Host.Until(() => inbox.transform.childCount == 0 && inbox.unReadCount.text == "0"));
		Assert.False(dialog.backgroundMask.activeSelf);
	}

	[Fact]
	public void AskAndSend()
	{
		Stage();
		// The dialog answer lists recipients 5 and 6, so every gift record below names
		// receiver_fb_uid=5,6, even the one sent to friend 7, because the served answer decides
		// the receivers.
		Host.Serve("dialog_apprequests", "fbconnect://success?request=901&to%5B0%5D=5&to%5B1%5D=6");
		LogIn();
		FBDialog dialog = Go("Dialog", typeof(FBDialog)).GetComponent<FBDialog>();
		GameObject mask = dialog.backgroundMask = Go("Mask");
		AskOxygen ask = Go("Ask", typeof(AskOxygen)).GetComponent<AskOxygen>();
		tk2dUIItem askButton = Button("Ask Button", ask.gameObject, "Ask");
		ask.askButton = askButton.gameObject;
		ask.connectObject = Go("Connect");
		// The Ask Ring button messages an UnlockStageItem object, whose ask is expected to carry
		// data 222003 and gift 22003.
		tk2dUIItem ring = Button("Ask Ring", Go("Unlock", typeof(UnlockStageItem)), "AskRing");
		FriendRank friend = Go("1", typeof(FriendRank)).GetComponent<FriendRank>();
		friend.id = "7";
		GameObject gift = Go("Gift", typeof(SendOxygen));
		gift.GetComponent<SendOxygen>().info = friend;
		root.SetActive(true);
		Engine.Step();

		// The mask shows at once after the click and is hidden by the time Has has seen the
		// record.
		Host.Click(askButton);
		Assert.True(mask.activeSelf);
		string done = " sender_fb_uid=" + Me + " receiver_fb_uid=5,6 gift_no=";
		Assert.True(Has("data=211001", "askBFishGiftRequest" + done + "11001"));
		Assert.False(mask.activeSelf);
		Host.Click(ring);
		Assert.True(Has("data=222003", "askBFishGiftRequest" + done + "22003"));
		gift.SendMessage("OnClick");
		Assert.True(Has("dialog/apprequests?to=7&", "sendBFishGift" + done + "11001"));

		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		// Two cancel cases: a success URL with no request id, and no dialog answer at all, since
		// the empty Serve writes no file. Each Serve starts a new server, so Log holds only this
		// round's lines; either way the mask must close, no gift record may be written and no
		// exception may be printed.
		foreach (string cancel in new[] { "fbconnect://success", null })
		{
			Host.Serve(cancel == null ? new string[0] : new[] { "dialog_apprequests", cancel });
			Host.Click(askButton);
			Assert.True(mask.activeSelf);
			Assert.True(Host.Until(() => !mask.activeSelf && Log().Contains("dialog")));
			Engine.Step(20);
			Assert.DoesNotContain("BFishGift", Log());
		}
		Console.SetOut(console);
		Assert.DoesNotContain("Exception", printed.ToString());
	}

	/// <summary>
	/// One top-five row as JSON; STARS, UID and PICTURE are fixed.
	/// </summary>
	static string Rank(string id, string score, string position, string name)
	{
		return "{\"FB_UID\":\"" + id + "\",\"SCORE\":\"" + score + "\",\"STARS\":\"3\",\"UID\":\"9\",\"POSITION\":\"" + position + "\",\"NAME\":\"" + name + "\",\"PICTURE\":\"p\"}";
	}

	/// <summary>
	/// One app request entry with its id, data and sender.
	/// </summary>
	static string Req(string id, string data, string from, string name)
	{
		return "{\"id\":\"" + id + "\",\"data\":\"" + data + "\",\"from\":{\"id\":\"" + from + "\",\"name\":\"" + name + "\"}}";
	}
}
