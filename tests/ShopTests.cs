/*
 * Drives the shop the way the example does, through ShopScene's build, click and read helpers.
 * Open resets the static progress and gold, builds a fresh scene and shows the shop; each click
 * must reach a shown object. Checks read labels, sprites, visibility and the save files in the
 * folder that this test points PERSISTENT_DATA_PATH at. The last test starts the example as its
 * own process to see that the files alone bring the progress back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.scripts.com.sellelio.pk.manager;
using Assets.scripts.com.sellelio.pk.service;
using UnityEngine;
using Xunit;

// The game's state is static, so all tests stand in this one class and run in turn, each with its own
// save folder.
public class ShopTests {

	/// <summary>
	/// A new folder for each test, since xUnit makes a new instance per test.
	/// </summary>
	private readonly string mDir = Path.Combine (AppContext.BaseDirectory, "saves", Guid.NewGuid ().ToString ("N"));
	private GameObject mShop;

	public ShopTests () {
		// persistentDataPath reads this variable on every access, so saves land in mDir; RoleInfo
		// itself was read once, so Open sets its values directly.
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", mDir);
	}

	// Sets the progress ("0" but for the pairs given) and opens the shop as the example does.
	private void Open (int money, params string[] values) {
		// Copied to a list first, because changing the dictionary while walking its Keys throws.
		foreach (string key in ReadWriteData.RoleInfo.Keys.ToList ())
			ReadWriteData.RoleInfo[key] = "0";
		// Values come as key, value pairs; an odd count would index past the end.
		for (int i = 0; i < values.Length; i += 2)
			ReadWriteData.RoleInfo[values[i]] = values[i + 1];
		ReadWriteData.RoleInfo["Money"] = money.ToString ();
		// Share.mMoney was parsed once at first use, so it is set here as well.
		Share.mMoney = money;
		// The new UIManager's Awake repoints Share.mUIManager, leaving earlier tests' scenes
		// unreached.
		mShop = ShopScene.Build ();
		Share.mUIManager.showUI (3);
	}

	private void Click (string path) {
		// Null means the click reached a shown object, so a click on a hidden button fails the
		// test.
		Assert.Null (ShopScene.Click (mShop, path));
	}

	private static string Row (int i, string path) {
		return "GameObject/item" + i + "/" + path;
	}

	private string Label (string path) {
		return ShopScene.Text (mShop.transform, path);
	}

	private string Sprite (string path) {
		return ShopScene.Sprite (mShop.transform, path);
	}

	private bool Shown (string path) {
		// Checks ancestors too, unlike ShopScene's Shown.
		return mShop.transform.FindChild (path).gameObject.activeInHierarchy;
	}

	private string Saved (string key) {
		return File.ReadAllText (Path.Combine (mDir, key));
	}

	private string Stars (int i) {
		return string.Join (" ", Enumerable.Range (0, 4).Select (j => Sprite (Row (i, "Level/level" + j))));
	}

	private string Price (int i) {
		return Label (Row (i, "Money/Label"));
	}

	private bool Hidden (int i) {
		// A row counts as hidden when neither price nor button shows, as for a fourth-level
		// ability.
		return !Shown (Row (i, "Money")) && !Shown (Row (i, "UpdateLevel"));
	}

	// The row that the default-character marker stands beside, -1 where it is hidden.
	private int Marker () {
		Transform marker = mShop.transform.FindChild ("SpriteSelect");
		// Matches the marker's y against the row positions 120, 40, -40 and -120.
		return Shown ("SpriteSelect") ? Enumerable.Range (0, 4).First (i => mShop.transform.FindChild ("GameObject/item" + i).localPosition.y == marker.localPosition.y) : -1;
	}

	private bool MessageCloses () {
		// Polls every 50 ms for up to 5 s, because the message is expected to close on its own.
		for (int waited = 0; waited < 5000 && Shown ("BuyMessage"); waited += 50)
			Thread.Sleep (50);
		return !Shown ("BuyMessage") && !Shown ("TransparentScene");
	}

	[Fact]
	public void OpeningShowsGoldAndAbilitiesPricedByLevel () {
		// Expected prices follow 1800 × (level + 1): levels 0, 1 and 3 give 1800, 3600 and 7200;
		// level 4 hides the row.
		Open (5000, "Ability1", "1", "Ability2", "3", "Ability3", "4");
		Assert.Equal ("5000", Label ("Label"));
		Assert.Equal (new[] { "1800", "3600", "7200" }, Enumerable.Range (0, 3).Select (Price));
		Assert.Equal ("xiulianannui", Sprite (Row (0, "UpdateLevel/Background")));
		Assert.Equal ("xing1 xing1 xing1 xing1", Stars (0));
		Assert.Equal ("xing xing xing xing1", Stars (2));
		Assert.Equal ("xing xing xing xing", Stars (3));
		Assert.True (Hidden (3));
		Assert.True (Shown (Row (2, "Money")) && Shown (Row (2, "UpdateLevel")));
	}

	[Fact]
	public void BuyingAbilityLevelsSavesThemUpToTheFourth () {
		Open (20000, "Ability0", "2");
		Click (Row (0, "UpdateLevel"));
		// Level 2 to 3 costs 5400: 20000 − 5400 = 14600.
		Assert.Equal ("14600", Label ("Label"));
		Assert.Equal ("14600", Saved ("Money"));
		Assert.Equal ("3", Saved ("Ability0"));
		Assert.Equal ("xing xing xing xing1", Stars (0));
		Assert.Equal ("7200", Price (0));
		Click (Row (0, "UpdateLevel"));
		// Level 3 to 4 costs 7200: 14600 − 7200 = 7400.
		Assert.Equal ("7400", Saved ("Money"));
		Assert.Equal ("4", Saved ("Ability0"));
		Assert.Equal ("xing xing xing xing", Stars (0));
		Assert.True (Hidden (0));
	}

	[Fact]
	public void SkillTabSellsEachSkillOnce () {
		Open (10000, "Skill1", "1");
		Click ("Skill");
		Assert.False (Shown (Row (0, "Level/level0")));
		Assert.Equal ("7200", Price (0));
		Assert.False (Shown (Row (1, "UpdateLevel")));
		Click (Row (2, "UpdateLevel"));
		// One skill costs 7200: 10000 − 7200 = 2800.
		Assert.Equal ("2800", Label ("Label"));
		Assert.Equal ("1", Saved ("Skill2"));
		Assert.True (Hidden (2));
	}

	[Fact]
	public void CharacterTabBuysCharactersAndPicksOwnedOnesAsDefault () {
		// DefaultRole keeps the row plus one: buying item3 saves 4, picking item1 saves 2, and
		// picking unowned item0 keeps 0.
		Open (10000, "RoleType1", "1");
		Click ("SelectRole");
		Assert.Equal (-1, Marker ());
		Assert.Equal ("7200", Price (0));
		Assert.False (Shown (Row (1, "UpdateLevel")));
		Click ("GameObject/item0");
		Assert.Equal (-1, Marker ());
		Assert.Equal ("0", ReadWriteData.RoleInfo["DefaultRole"]);
		Click (Row (3, "UpdateLevel"));
		Assert.Equal ("1", Saved ("RoleType3"));
		Assert.Equal ("4", Saved ("DefaultRole"));
		Assert.Equal (3, Marker ());
		Assert.False (Shown (Row (3, "UpdateLevel")));
		Click ("GameObject/item1");
		Assert.Equal ("2", Saved ("DefaultRole"));
		Click ("Ability");
		Click ("SelectRole");
		Assert.Equal (1, Marker ());
	}

	[Fact]
	public void PropTabAddsToTheCountAndShowsSuccessBriefly () {
		// Props cost 600, 600 and 400 and are bought again and again, raising the count each time.
		Open (1000, "Prop2", "5");
		Click ("Prop");
		Assert.Equal (new[] { "600", "600", "400" }, Enumerable.Range (0, 3).Select (Price));
		Assert.False (Shown ("GameObject/item3"));
		Assert.Equal ("5", Label (Row (2, "ShowPropNum/Label")));
		Click (Row (2, "UpdateLevel"));
		Assert.Equal ("6", Saved ("Prop2"));
		Assert.Equal ("6", Label (Row (2, "ShowPropNum/Label")));
		Assert.True (Shown ("BuyMessage"));
		Assert.Equal ("gmcg1", Sprite ("BuyMessage/Sprite"));
		Assert.True (MessageCloses ());
	}

	[Fact]
	public void NotEnoughGoldBuysNothingAndShowsTheMessageUntilClosed () {
		// 1000 is below the 1800 of the first ability, so nothing is saved and only the message
		// shows.
		Open (1000);
		Click (Row (0, "UpdateLevel"));
		Assert.Equal ("1000", Label ("Label"));
		Assert.Equal ("0", ReadWriteData.RoleInfo["Ability0"]);
		Assert.False (File.Exists (Path.Combine (mDir, "Money")));
		Assert.True (Shown ("BuyMessage") && Shown ("TransparentScene"));
		Assert.Equal ("jbbz", Sprite ("BuyMessage/Sprite"));
		Assert.True (MessageCloses ());
		Click (Row (0, "UpdateLevel"));
		Click ("TransparentScene");
		Assert.False (Shown ("BuyMessage") || Shown ("TransparentScene"));
	}

	[Fact]
	public void EachPurchasePlaysTheSoundAndReportsItsItemIdAndPrice () {
		// Item ids run tab × 4 + row + 1: ability row 1 gives 2, skill row 2 gives 7, character
		// row 2 gives 11, prop row 2 gives 15.
		Open (100000);
		StringWriter log = new StringWriter ();
		TextWriter stdout = Console.Out;
		// Captures both the printed sound and the Debug.Log report; restored in finally so a
		// failure cannot swallow later output.
		Console.SetOut (log);
		try {
			Click (Row (1, "UpdateLevel"));
			foreach (string tab in new[] { "Skill", "SelectRole", "Prop" }) {
				Click (tab);
				Click (Row (2, "UpdateLevel"));
			}
		}
		finally {
			Console.SetOut (stdout);
		}
		string sound = "(sound) DeductGold plays";
		Assert.Equal (new[] { sound, "buyItem item 2, amount 1, price 1800", sound, "buyItem item 7, amount 1, price 7200",
			sound, "buyItem item 11, amount 1, price 7200", sound, "buyItem item 15, amount 1, price 400" },
			log.ToString ().Split (Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void BeginGameShowsLevelSelectAndDestroysTheShop () {
		Open (0);
		// Held before the click to check afterwards that its handler was removed.
		GameObject begin = mShop.transform.FindChild ("BeginGame").gameObject;
		Click ("BeginGame");
		Assert.True (Share.mUIManager.mUI[1].activeSelf);
		Assert.Null (mShop.transform.parent);
		Assert.Null (UIEventListener.Get (begin).onClick);
	}

	[Fact]
	public void ReturnShowsTheSelectionScreenAndTheMenuDecoration () {
		Open (0);
		Click ("ReturnBack");
		Assert.True (Share.mUIManager.mUI[0].activeSelf);
		Assert.Null (mShop.transform.parent);
		Assert.True (DecYeZiManager.getInstanse ().mMenuStyle.activeSelf);
	}

	[Fact]
	public void ANewStartShowsTheProgressSaved () {
		// Spends 1800 + 7200 + 7200 + 600, leaving 3200 for the new start to show.
		Open (20000);
		Click (Row (1, "UpdateLevel"));
		foreach (string tab in new[] { "Skill", "SelectRole", "Prop" }) {
			Click (tab);
			Click (Row (0, "UpdateLevel"));
		}
		// Example.dll must sit beside the tests; the child inherits PERSISTENT_DATA_PATH, so it
		// reads this test's files.
		ProcessStartInfo start = new ProcessStartInfo ("dotnet", "\"" + Path.Combine (AppContext.BaseDirectory, "Example.dll") + "\"");
		start.RedirectStandardInput = start.RedirectStandardOutput = true;
		using (Process example = Process.Start (start)) {
			// Closing the input ends the example's loop after the three tab clicks.
			example.StandardInput.Write ("Skill\nSelectRole\nProp\n");
			example.StandardInput.Close ();
			string shown = example.StandardOutput.ReadToEnd ();
			Assert.Contains ("gold 3200, tab Ability", shown);
			Assert.Matches ("item1: ability1.*, price 3600, .*, stars 1/4\n", shown);
			Assert.Matches ("item0: skill0, \\w+, \"[^\"]*\"\n", shown);
			Assert.Matches ("item0: role0, \\w+, \"[^\"]*\", default character\n", shown);
			Assert.Matches ("item0: prop0.*, owned 1\n", shown);
		}
	}
}
