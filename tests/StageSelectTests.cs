/*
 * Drives the stage-select scene from start to finish. Each test resets the host, seeds PlayerPrefs
 * and canned server replies, and loads "Stage 1". It then wires the components under test beneath
 * a root object that stays inactive until every field is set, so activating the root is the step
 * that starts them. Replies are written with single quotes, and the helpers turn these into double
 * quotes before serving or saving. Assertions compare texts, active flags, PlayerPrefs and the
 * requests Host records against the seeded numbers. Host.Until guards each result that arrives
 * only after a server or billing reply.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class StageSelectTests
{
	/// <summary>
	/// Counts the PlayAll messages that reach its object, so a test can tell which target a button
	/// or controller sent to; any SendMessage("PlayAll") to the object lands here.
	/// </summary>
	class Played : MonoBehaviour
	{
		public int n;

		void PlayAll()
		{
			n++;
		}
	}

	/// <summary>
	/// A reply whose status is ok, in the single-quote form that the helpers convert.
	/// </summary>
	const string Ok = "{'body':{'status':'ok'}}";

	/// <summary>
	/// Callers pass request names and reply bodies in pairs. The id and the replies are set before
	/// LoadLevel so the scene sees both when it starts. Resetting first keeps stored values and
	/// replies from an earlier test out of this one.
	/// </summary>
	static void Stage(string fb, params string[] data)
	{
		Host.Reset();
		PlayerPrefs.SetString("FBID", fb);
		// Every single quote in every entry is replaced, so a served body can never contain a
		// literal single quote.
		Host.Serve(data.Select(s => s.Replace('\'', '"')).ToArray());
		Application.LoadLevel("Stage 1");
	}

	/// <summary>
	/// Overwrites one reply file in the server's temp folder, so a test can change what a request
	/// name returns halfway through; later requests of that name then get the new body.
	/// </summary>
	static void Data(string name, string body)
	{
		File.WriteAllText(Path.Combine(Path.GetTempPath(), "BubbleFishesServer", name), body.Replace('\'', '"'));
	}

	/// <summary>
	/// A null parent gives an inactive root, so components added beneath it do not start until the
	/// test activates it. A child is left active, so it wakes together with its root.
	/// </summary>
	static GameObject G(string name, GameObject parent)
	{
		GameObject go = Scenes.Make(name, parent == null ? null : parent.transform);
		go.SetActive(parent != null);
		return go;
	}

	static T C<T>(string name, GameObject parent) where T : Component
	{
		return G(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Text meshes are all named "T", and several may share that name under one parent; tests reach
	/// them through the returned reference, not by name.
	/// </summary>
	static tk2dTextMesh T(GameObject parent)
	{
		return C<tk2dTextMesh>("T", parent);
	}

	[Fact]
	public void LevelSelectShowsLocksStarsTargetRanksAndPhotos()
	{
		// Player "me" is served one near score of 300, a two-entry ranking with friend f1 first
		// and the player second, one friend level entry, and two picture bodies.
		Stage("me", "game_readBFishNearScore", "{'body':[{'FB_UID':'f1','SCORE':300}]}",
			"game_readBFishHiFiveScore", "{'body':[{'FB_UID':'f1','SCORE':900,'STARS':3,'UID':1,'POSITION':1,'NAME':'Ann','PICTURE':''},{'FB_UID':'me','SCORE':500,'STARS':2,'UID':2,'POSITION':2,'NAME':'Me','PICTURE':''}]}",
			"game_readBFishFriendLevel", "{'body':[{'LEVEL':'1-0','FB_UID':'f1'}]}", "f1_picture", "F1", "me_picture", "ME");
		// Stored progress for Level 1-1 (two stars, target 100) that the button and the level
		// window show before any reply arrives.
		PlayerPrefs.SetInt("Level 1-1 Star", 2);
		PlayerPrefs.SetInt("Level 1-1 Target Score", 100);
		GameObject root = G("Test", null);
		// A level with no stored progress, whose button must end up hidden as locked.
		LevelSelect locked = C<LevelSelect>("L", root);
		locked.levelName = "Level 2-1";
		locked.button = C<tk2dUIItem>("B", root);
		locked.stars = new GameObject[0];
		C<FriendsLevel>("FL", root);
		FriendRankController rank = C<FriendRankController>("Rank", root);
		rank.table = rank.gameObject.AddComponent<UITable>();
		rank.draggbleCamera = C<UIDraggableCamera>("Cam", root);
		rank.focusMe = C<FocusMe>("Me", root).gameObject;
		FocusNumerOne top = C<FocusNumerOne>("Top", root);
		// The row template is an inactive root handed to Engine.Prefab, and the ranking controller
		// must end up with one copy per ranking entry: two here.
		GameObject row = G("Row", null);
		row.AddComponent<UIDragCamera>();
		FriendRank info = row.AddComponent<FriendRank>();
		info.playerName = T(row);
		info.rank = T(row);
		info.score = T(row);
		info.photo = C<MeshRenderer>("P", row);
		info.giftButton = G("Gift", row);
		rank.rankInfo = info;
		Engine.Prefab(row);
		root.SetActive(true);
		LevelSelect select = Host.Find<LevelSelect>("Level 1-1");
		Assert.True(Host.Until(() => !locked.button.gameObject.activeSelf));
		Assert.True(select.button.gameObject.activeSelf);
		// Two stored stars out of three light exactly the first two star objects.
		Assert.Equal(new[] { true, true, false }, select.stars.Select(s => s.activeSelf));
		Host.Click(select.button);
		LevelController level = LevelController.instance;
		tk2dTextMesh target = Host.Find<tk2dTextMesh>("Target Text");
		Assert.Equal("Level 1-1", level.title.text);
		Assert.Equal(new[] { true, true, false }, level.stars.Select(s => s.enabled));
		// The stored target of 100 shows first; the wait below expects it to become 300, the near
		// score served for f1.
		Assert.Equal("Target: 100", target.text);
		FriendRank[] rows = null;
		// A single wait covers three asynchronous results: both rows, both photo textures and the
		// server-driven target. It also captures the rows for the checks that follow.
		Assert.True(Host.Until(() => (rows = rank.GetComponentsInChildren<FriendRank>()).Length == 2 && rows.All(r => r.photo.material.mainTexture != null) && target.text == "Target: 300"));
		// Each row shows name, position and score; the gift button is active on the friend's row
		// and inactive on the player's own.
		Assert.Equal("Ann 1 900 True Me 2 500 False", string.Join(" ", rows.Select(r => r.playerName.text + " " + r.rank.text + " " + r.score.text + " " + r.giftButton.activeSelf)));
		Assert.True(rank.focusMe.activeSelf);
		// The rows get distinct x positions so each focus control can be identified by where it
		// moves the camera: FocusMe moves it to the player's row at 7, and FocusNumerOne to the
		// first row at 3.
		rows[0].transform.position = new Vector3(3f, 0f, 0f);
		rows[1].transform.position = new Vector3(7f, 0f, 0f);
		rank.focusMe.SendMessage("PlayAll");
		Assert.Equal(7f, rank.draggbleCamera.transform.position.x);
		top.SendMessage("PlayAll");
		Assert.Equal(3f, rank.draggbleCamera.transform.position.x);
		Assert.True(Host.Until(() => select.playerPhoto.material.mainTexture != null));
		string saved = Application.persistentDataPath + "/";
		// Downloaded pictures are saved under the persistent data path as id plus ".jpg", holding
		// the served body unchanged ("F1").
		Assert.Equal("F1", File.ReadAllText(saved + "f1.jpg"));
		Assert.True(File.Exists(saved + "friendsLevel.fl"));
		// With the ranking reply file gone and a name blanked, the name that returns after the
		// next click cannot come from a fresh ranking reply.
		File.Delete(Path.Combine(Path.GetTempPath(), "BubbleFishesServer", "game_readBFishHiFiveScore"));
		rows[0].playerName.text = "";
		Host.Click(select.button);
		Assert.True(Host.Until(() => rows[0].playerName.text == "Ann"));
	}

	[Fact]
	public void ALevelOpensOnThePreviousLevelsStar()
	{
		Host.Reset();
		// A star stored for Level 1-15 opens Level 2-1, while Level 1-3 stays closed because no
		// star is stored for Level 1-2.
		PlayerPrefs.SetInt("Level 1-15 Star", 1);
		Application.LoadLevel("Stage 1");
		GameObject root = G("Test", null);
		LevelSelect[] levels = new[] { "Level 2-1", "Level 1-3" }.Select(n =>
		{
			LevelSelect l = C<LevelSelect>(n, root);
			l.levelName = n;
			l.button = C<tk2dUIItem>("B", l.gameObject);
			l.stars = new GameObject[0];
			return l;
		}).ToArray();
		root.SetActive(true);
		// Runs the engine forward so both level buttons have applied their lock state before the
		// check.
		Engine.Step(130);
		Assert.True(levels[0].button.gameObject.activeSelf);
		Assert.False(levels[1].button.gameObject.activeSelf);
	}

	[Fact]
	public void PlaySpendsOxygenAndLoadsTheLevelOrShowsOutOfOxygen()
	{
		// No player id and no replies, since this test needs only local oxygen state.
		Stage("");
		PlayerPrefs.SetInt("Oxygen", 0);
		PlayerPrefs.SetString("NextOxygen", DateTime.Now.ToString());
		LevelController level = LevelController.instance;
		// Played counters on the play target and the out-of-oxygen target show which one the level
		// button messages.
		Played play = level.playGame.AddComponent<Played>();
		Played outOfO2 = level.outOfO2.AddComponent<Played>();
		Engine.Step(125);
		Host.Click(Host.Find<LevelSelect>("Level 1-1").button);
		// With zero oxygen, the click messages only the out-of-oxygen object.
		Host.Click(level.button);
		Assert.Equal(1, outOfO2.n);
		// One added unit lets the next click play and is spent at once, so both the display and
		// the stored value drop back to 0.
		OxygenController.instance.AddOxygen(1);
		Host.Click(level.button);
		Assert.Equal(1, play.n);
		Assert.Equal("0", OxygenController.instance.oxygen.text);
		Assert.True(Host.Until(() => Application.loadedLevelName == "Level 1-1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Oxygen", 9));
	}

	[Fact]
	public void OxygenRefillsAndIsBoughtByBillingOrBCoin()
	{
		// The BCoin purchase reply reports a balance of -1, and the purchase path must refuse it
		// as not enough coin.
		Stage("me", "game_verifyIabAndroid", Ok, "game_BuyItemByPoint2", "{'body':[{'Point':-1}]}");
		PlayerPrefs.SetInt("Oxygen", 2);
		// Two units, a refill clock 1530 seconds old, and both the supplement and bottle-max items
		// owned by "me".
		PlayerPrefs.SetString("NextOxygen", DateTime.Now.AddSeconds(-1530).ToString());
		PlayerPrefs.SetInt("meOxygenSupplement", 1);
		PlayerPrefs.SetInt("meOxygenBottleMax", 1);
		GoogleIAB.setPrice("com.bradavik.bubblefishes.oxygen", "$0.99");
		GoogleIAB.setPaying(true);
		GameObject root = G("Test", null);
		BuyOxygen buy = C<BuyOxygen>("Buy", root);
		buy.priceText = T(root);
		B_BuyOxygen bBuy = C<B_BuyOxygen>("BBuy", root);
		bBuy.txb_Info = T(root);
		bBuy.b_ShopWindow = G("Msg", root);
		tk2dUIItem ok = C<tk2dUIItem>("Btn_OK", bBuy.b_ShopWindow);
		root.SetActive(true);
		OxygenController oxygen = OxygenController.instance;
		Engine.Step();
		// After one step the stored 2 shows as 6, and the countdown starts with "4:"; the buy
		// window repeats the same countdown.
		Assert.Equal("6", oxygen.oxygen.text);
		Assert.StartsWith("4:", oxygen.time.text);
		Assert.Equal("Recevery   time   :  (" + oxygen.time.text + ")", oxygen.buyContent.text);
		Assert.True(Host.Until(() => buy.priceText.text == "$0.99"));
		// A billing purchase fills oxygen to 10, switches the timer to MAX and consumes the
		// product.
		buy.SendMessage("BuyProduct");
		Assert.True(Host.Until(() => oxygen.oxygen.text == "10"));
		Assert.Equal("MAX Max   Oxygen!", oxygen.time.text + " " + oxygen.buyContent.text);
		Assert.Contains("com.bradavik.bubblefishes.oxygen", GoogleIAB.consumed);
		// Spending one leaves 9, so the BCoin purchase has room to add.
		oxygen.ConsumeOxygen();
		bBuy.SendMessage("B_BuyItem");
		Host.Click(ok);
		Assert.True(Host.Until(() => bBuy.txb_Info.text == "Your   BCoin   is   not   enough!!!"));
		// The refused purchase leaves the stored count at 9.
		Assert.Equal(9, PlayerPrefs.GetInt("Oxygen", 0));
		// A balance of 20 lets the second confirm succeed; the request carries the player id and
		// item 61001.
		Data("game_BuyItemByPoint2", "{'body':[{'Point':20}]}");
		Host.Click(ok);
		Assert.True(Host.Until(() => oxygen.oxygen.text == "10"));
		Assert.Contains("FB_ID=me Item_ID=61001", Host.Sent("BuyItemByPoint2"));

		// A first start on a phone in Arabic fills the bottles; one used at the maximum waits a whole refill.
		PlayerPrefs.DeleteAll();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The culture is changed only while the scene starts and put back right after, so the rest
		// of this thread runs in the original culture.
		CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
		Application.LoadLevel("Stage 1");
		Engine.Step();
		CultureInfo.CurrentCulture = culture;
		Assert.Equal("6 MAX", OxygenController.instance.oxygen.text + " " + OxygenController.instance.time.text);
		// A refill clock 599 seconds old with full bottles; Thread.Sleep lets real time pass
		// between the scene start and the use, and the count must still read 5 afterwards.
		PlayerPrefs.SetString("NextOxygen", DateTime.Now.AddSeconds(-599).ToString());
		Application.LoadLevel("Stage 1");
		Engine.Step();
		Thread.Sleep(1500);
		OxygenController.instance.ConsumeOxygen();
		Engine.Step();
		Assert.Equal("5", OxygenController.instance.oxygen.text);
	}

	[Fact]
	public void ShopSellsByBillingAndBCoinRestoresAndShowsRefusals()
	{
		Stage("me", "game_verifyIabAndroid", Ok, "game_BuyItemByPoint", "{'body':[{'Point':50}]}", "game_GetPoint", "{'body':[{'Point':40}]}",
			"game_BuyItemByPoint2", "{'body':[{'Point':30}]}", "game_writeBFishItemRecord", "{}");
		GoogleIAB.setPrice("com.bradavik.bubblefishes.oxygenbottlemax", "$2.99");
		GoogleIAB.setPaying(true);
		GameObject root = G("Test", null);
		GameObject shop = G("Shop", root);
		GameObject msg = G("Msg", root);
		ProductInfo info = shop.AddComponent<ProductInfo>();
		info.cost = T(root);
		info.content = T(root);
		info.item = C<tk2dSprite>("S", root);
		tk2dUIItem buy = C<tk2dUIItem>("Btn_Buy", shop);
		tk2dUIItem bBuy = C<tk2dUIItem>("Btn_B_Buy", shop);
		tk2dUIItem ok = C<tk2dUIItem>("Btn_OK", msg);
		ProductShop product = C<ProductShop>("PS", root);
		product.type = BubbleFishDefinition.eItemType.OxygenBottleMax;
		product.shopWindow = shop;
		product.check = G("Check", root);
		product.o_Btn = G("O", root);
		product.cost = T(root);
		ProductConsume consume = C<ProductConsume>("PC", root);
		consume.type = BubbleFishDefinition.eItemType.MorayTime;
		consume.shopWindow = shop;
		consume.b_ShopWindow = msg;
		consume.checkBox = G("Box", root);
		consume.numText = T(root);
		consume.txb_Info = T(root);
		ProductBShop bShop = C<ProductBShop>("PB", root);
		bShop.b_Type = BubbleFishDefinition.eItemType.B_OxygenSupplement;
		bShop.b_ShopWindow = shop;
		bShop.b_MsgWindow = msg;
		bShop.b_Check = G("BCheck", root);
		bShop.txb_Info = T(root);
		bShop.txb_BCoin = T(root);
		bShop.o_Btn = G("BO", root);
		VerifyFail fail = C<VerifyFail>("VF", root);
		fail.text = T(root);
		RestorePurchases restore = C<RestorePurchases>("RP", root);
		restore.verifyFail = fail.gameObject;
		restore.background = G("Bg", root);
		// The restore button sits under a UITable named "Menu" and starts hidden; logging in must
		// reveal it.
		restore.restoreButton = G("Restore", C<UITable>("Menu", root).gameObject);
		restore.restoreButton.SetActive(false);
		GetFreeBCoin free = C<GetFreeBCoin>("Free", root);
		free.o_Get = G("Get", root);
		free.o_Cancel = G("Cancel", root);
		free.o_Content = T(root);
		root.SetActive(true);
		Engine.Step();
		// Before the price query answers, the cost shows the network-problem text; it later
		// becomes the billing price.
		Assert.Equal("network  problem", product.cost.text);
		Assert.Equal("Get   the   free   BubbleFishes   coin   from   ad!", free.o_Content.text);
		Assert.True(Host.Until(() => product.cost.text == "$2.99"));
		Assert.True(product.o_Btn.activeSelf && !product.check.activeSelf);
		// Selecting fills the shared ProductInfo in the shop window with price, sprite name and
		// description.
		product.SendMessage("SelectProduct");
		Assert.Equal("$2.99 OxygenBottleMax", info.cost.text + " " + info.item.CurrentSprite.name);
		Assert.StartsWith("Oxygen   bottle   maximum", info.content.text);
		// A billing purchase checks and hides the product, stores ownership for "me", records item
		// 31001 and sends the configured public key with the verification.
		Host.Click(buy);
		Assert.True(Host.Until(() => product.check.activeSelf && Host.Sent("writeBFishItemRecord") != null));
		Assert.False(product.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("meOxygenBottleMax", 0));
		Assert.Contains("fb_uid=me item_no=31001", Host.Sent("writeBFishItemRecord"));
		Assert.Contains("public_key=stand-in-public-key", Host.Sent("verifyIabAndroid"));
		// Adding 9 must leave a stored count of 10, the raised maximum.
		OxygenController.instance.AddOxygen(9);
		Assert.Equal(10, PlayerPrefs.GetInt("Oxygen", 0));

		// UseProduct on the consumable shows its description. One billing purchase gives a count
		// of 1, switches the item on and stores MorayTimeUse as 1.
		consume.SendMessage("UseProduct");
		Assert.StartsWith("When   the   game   starts", info.content.text);
		Host.Click(buy);
		Assert.True(Host.Until(() => consume.numText.text == "1"));
		Assert.True(consume.checkBox.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("MorayTimeUse", 0));
		// A second UseProduct switches it off and stores 0.
		consume.SendMessage("UseProduct");
		Assert.False(consume.checkBox.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("MorayTimeUse", 1));
		// A BCoin purchase through the message window raises the count to 2 and sends item 41001.
		Host.Click(bBuy);
		Host.Click(ok);
		Assert.True(Host.Until(() => consume.numText.text == "2"));
		Assert.Contains("Item_ID=41001", Host.Sent("BuyItemByPoint2"));

		bShop.SendMessage("SelectProduct");
		// The BCoin shop price is 590 coins. After purchase the balance shows 40, matching the
		// GetPoint reply rather than either purchase reply.
		Assert.Equal("590", info.cost.text);
		Host.Click(buy);
		Host.Click(ok);
		Assert.True(Host.Until(() => !bShop.gameObject.activeSelf));
		Assert.Equal("40", bShop.txb_BCoin.text);
		Assert.Equal(1, PlayerPrefs.GetInt("meOxygenSupplement", 0));

		FacebookAndroid.loginWithReadPermissions(new string[0]);
		Assert.True(Host.Until(() => restore.restoreButton.activeSelf));
		// The inventory is queried for bottle-max before the local flag is cleared. Restore must
		// then show the background, verify again, record item 31001 a second time, set the flag
		// back to 1 and message PlayAll once.
		GoogleIAB.queryInventory(new[] { "com.bradavik.bubblefishes.oxygenbottlemax" });
		Engine.Step();
		PlayerPrefs.SetInt("meOxygenBottleMax", 0);
		Played done = restore.gameObject.AddComponent<Played>();
		restore.SendMessage("Restore");
		Assert.True(restore.background.activeSelf);
		Assert.True(Host.Until(() => done.n == 1 && Host.server.Lines().Count(l => l.Contains("item_no=31001")) == 2));
		Assert.Equal(1, PlayerPrefs.GetInt("meOxygenBottleMax", 0));
		Assert.False(restore.background.activeSelf);
		// A "used" verification status makes Restore report a failure naming the item, and the
		// background is still hidden.
		Data("game_verifyIabAndroid", "{'body':{'status':'used'}}");
		restore.SendMessage("Restore");
		Assert.True(Host.Until(() => fail.text.text.StartsWith("Purchase item \"Oxygen bottle maximum value increase\"")));
		Assert.False(restore.background.activeSelf);

		// With the stored id cleared, a fresh copy asks for login, and the Get button it refers to
		// stays hidden.
		FBController.fbID = "";
		GetFreeBCoin loggedOut = (GetFreeBCoin)UnityEngine.Object.Instantiate(free);
		Engine.Step();
		Assert.Equal("Please   loggin   Facebook!", loggedOut.o_Content.text);
		Assert.False(free.o_Get.activeSelf);
	}

	[Fact]
	public void NextStageUnlocksByBillingOrBCoin()
	{
		Stage("me", "game_verifyIabAndroid", Ok, "game_BuyItemByPoint2", "{'body':[{'Point':10}]}", "game_createBFishAchieveLog", "{}");
		// Pearls held 3 against 2 needed, chests 0 against 1, and the third item 0 against 0.
		// Labels show held/needed, with a different colour code on the count that falls short.
		PlayerPrefs.SetInt("mePearl", 3);
		PlayerPrefs.SetInt("Pearl1Quantity", 2);
		PlayerPrefs.SetInt("Chest1Quantity", 1);
		GoogleIAB.setPrice("com.bradavik.bubblefishes.unlockstage", "$1.99");
		GoogleIAB.setPaying(true);
		GameObject root = G("Test", null);
		AchievementUI achievement = C<AchievementUI>("A", root);
		achievement.text = T(root);
		achievement.popup = G("Popup", root);
		StageSelect stage = C<StageSelect>("StageSelect", root);
		stage.lockWindow = G("Lock", root);
		UnlockStageItem lockItems = C<UnlockStageItem>("Items", stage.lockWindow);
		lockItems.content = T(root);
		lockItems.unlockWithItemButton = G("ByItem", root);
		lockItems.unlockWithMoneyButton = G("ByMoney", root);
		UnlockStageItem.StageItemObject[] items = new UnlockStageItem.StageItemObject[3];
		for (int i = 0; i < 3; i++)
		{
			items[i] = new UnlockStageItem.StageItemObject();
			items[i].item = (UnlockStageItem.eStageItem)i;
			items[i].check = G("Check", root);
			items[i].label = T(root);
			items[i].askFriendButton = G("Ask", root);
			items[i].iconButton = C<tk2dUIItem>("Icon", root);
		}
		lockItems.stageItemObjects = items;
		UnlockStage unlock = C<UnlockStage>("Unlock", root);
		unlock.stageSelect = stage.gameObject;
		unlock.unlockTexts = new[] { T(root) };
		unlock.unlockContentText = T(root);
		BUnlockStage bUnlock = C<BUnlockStage>("BUnlock", root);
		bUnlock.stageSelect = stage.gameObject;
		bUnlock.txb_Info = T(root);
		tk2dUIItem next = C<tk2dUIItem>("Next", root), previous = C<tk2dUIItem>("Previous", root);
		next.sendMessageTarget = previous.sendMessageTarget = stage.gameObject;
		next.SendMessageOnClickMethodName = "NextStage";
		previous.SendMessageOnClickMethodName = "PreviousStage";
		root.SetActive(true);
		Engine.Step();
		Host.Click(previous);
		Assert.True(StageSelect.stage == 0 && stage.lockWindow.activeSelf);
		Assert.Equal("^C000000FF3^C000000FF/2 ^CFF0000FF0^C000000FF/1 ^C000000FF0^C000000FF/0", string.Join(" ", items.Select(x => x.label.text)));
		// Only the short item loses its check and gets an active ask-friend button with an enabled
		// icon.
		Assert.Equal(new[] { true, false, true }, items.Select(x => x.check.activeSelf));
		Assert.Equal(new[] { false, true, false }, items.Select(x => x.askFriendButton.activeSelf && x.iconButton.enabled));
		// With one item short, only the money unlock is offered.
		Assert.True(lockItems.unlockWithMoneyButton.activeSelf && !lockItems.unlockWithItemButton.activeSelf);
		Assert.Equal("You   also   need   these   items   to   unlock   levels!!", lockItems.content.text);
		Assert.True(Host.Until(() => unlock.unlockTexts[0].text == "Unlock   with   $1.99"));
		// The billing unlock closes the window, stores "Stage 2 Unlock", and shows and logs the
		// unlock_2-1 achievement.
		unlock.SendMessage("BuyProduct");
		Assert.True(Host.Until(() => !stage.lockWindow.activeSelf && Host.Sent("createBFishAchieveLog") != null));
		Assert.Equal(1, PlayerPrefs.GetInt("Stage 2 Unlock", 0));
		Assert.Equal("unlock_2-1", achievement.text.text);
		Assert.Contains("unlock_2-1.html", Host.Sent("createBFishAchieveLog"));
		Host.Click(next);
		// On the next stage nothing is short, so the item unlock is offered.
		Assert.True(stage.lockWindow.activeSelf && lockItems.unlockWithItemButton.activeSelf);
		Assert.Equal("^C000000FF1^C000000FF/0", items[0].label.text);
		// The BCoin unlock stores "Stage 3 Unlock", shows unlock_3-1 and sends item 222000.
		bUnlock.SendMessage("B_BuyProduct");
		Assert.True(Host.Until(() => !stage.lockWindow.activeSelf));
		Assert.Equal(1, PlayerPrefs.GetInt("Stage 3 Unlock", 0));
		Assert.Equal("unlock_3-1", achievement.text.text);
		Assert.Contains("Item_ID=222000", Host.Sent("BuyItemByPoint2"));
	}
}
