// The start: does the engine's part for the shop screen. It builds the objects that the scene holds,
// opens the shop, then clicks the object that each input line names (a path inside the shop, such as
// Skill or GameObject/item1/UpdateLevel) and prints what the screen shows.
using System;
using System.Linq;
using Assets.scripts.com.sellelio.pk.manager;
using UnityEngine;

// The shop is built inactive, so its scripts get Awake but not Start here; showing screen 3
// activates it, and SetActive then starts every script under it that has not started.
GameObject shop = ShopScene.Build ();
Share.mUIManager.showUI (3);
Console.WriteLine (ShopScene.Describe (shop));
string line;
// Reading stops at end of input or once the shop loses its parent, which is how Destroy marks it
// gone, so a click that destroys the shop ends the run.
while (shop.transform.parent != null && (line = Console.ReadLine ()) != null) {
	Console.WriteLine ("> " + line);
	// Click answers null when the click reached a shown object, and only then is the whole screen
	// described again; otherwise the reason is printed.
	Console.WriteLine (ShopScene.Click (shop, line.Trim ()) ?? ShopScene.Describe (shop));
}

public static class ShopScene {

	/// <summary>
	/// Names of mUI[0] to mUI[2]; slot 3 is the shop, built on its own.
	/// </summary>
	private static readonly string[] Screens = { "Selection", "LevelSelect", "Screen2" };
	private static readonly string[] Tabs = { "Ability", "Skill", "SelectRole", "Prop" };
	/// <summary>
	/// ShowButton's x for each tab, in the order of Tabs; Describe finds the tab by exact equality,
	/// so x -175 reads as Skill and any other x as "?".
	/// </summary>
	private static readonly float[] TabMarkerX = { -310, -175, -40, 95 };

	// Builds the scene: the UI root with its screens (the shop inactive), the sounds and the menu
	// decoration. Answers the shop screen.
	public static GameObject Build () {
		GameObject root = new GameObject ("UI Root");
		UIManager manager = root.AddComponent<UIManager> ();
		manager.mUI = new GameObject[4];
		for (int i = 0; i < 3; i++)
			manager.mUI[i] = Child (root, Screens[i], false);
		// Left inactive so the UpdateScene added below waits for showUI(3) before its Start runs.
		GameObject shop = manager.mUI[3] = Child (root, "Shop", false);
		foreach (string name in new[] { "ReturnBack", "Ability", "Skill", "SelectRole", "Prop", "SpriteSelect", "BeginGame", "ShowButton" })
			Child (shop, name);
		Child (shop, "Label").AddComponent<UILabel> ();
		Child (Child (shop, "BuyMessage", false), "Sprite").AddComponent<UISprite> ();
		Child (shop, "TransparentScene", false);
		GameObject rows = Child (shop, "GameObject");
		for (int i = 0; i < 4; i++) {
			GameObject row = Child (rows, "item" + i);
			// Rows stand 80 apart at y 120, 40, -40 and -120; Describe and the tests find the
			// default character's row by matching SpriteSelect's y against these.
			row.transform.localPosition = new Vector3 (0, 120 - 80 * i, 0);
			GameObject button = Child (row, "UpdateLevel");
			button.AddComponent<UIImageButton> ();
			Child (button, "Background").AddComponent<UISprite> ();
			Child (Child (row, "Money"), "Label").AddComponent<UILabel> ();
			Child (row, "Sprite").AddComponent<UISprite> ();
			Child (row, "SpriteName").AddComponent<UISprite> ();
			Child (row, "SpriteExplain").AddComponent<UILabel> ();
			Child (Child (row, "ShowPropNum"), "Label").AddComponent<UILabel> ();
			GameObject level = Child (row, "Level");
			for (int j = 0; j < 4; j++)
				Child (level, "level" + j).AddComponent<UISprite> ();
		}
		// Added after every child exists, since its Awake runs at once inside AddComponent.
		shop.AddComponent<UpdateScene> ();

		// These two Awakes fill the static instances; Describe needs DecYeZiManager's, so Build
		// must run before Describe.
		GameObject sounds = new GameObject ("SoundsManager");
		sounds.AddComponent<AudioSource> ();
		sounds.AddComponent<SoundsManager> ().mDeductGold = new AudioClip { name = "DeductGold" };
		GameObject decoration = new GameObject ("DecYeZi");
		decoration.AddComponent<DecYeZiManager> ().mMenuStyle = Child (decoration, "MenuStyle", false);
		return shop;
	}

	private static GameObject Child (GameObject parent, string name, bool active = true) {
		GameObject go = new GameObject (name);
		go.transform.parent = parent.transform;
		go.SetActive (active);
		return go;
	}

	// Clicks the object at the path inside the shop as NGUI does; answers why not where it can't.
	public static string Click (GameObject shop, string path) {
		// Walks names split at '/', so "GameObject/item1/UpdateLevel" goes shop, rows, item1,
		// button; null if any step is missing.
		Transform target = shop.transform.FindChild (path);
		if (target == null)
			return "nothing is at " + path;
		// Checks every ancestor, so a button inside a hidden row or a closed message counts as not
		// shown.
		if (!target.gameObject.activeInHierarchy)
			return path + " is not shown";
		UIEventListener listener = target.GetComponent<UIEventListener> ();
		// An object with no listener or no handler takes the click silently and still answers
		// null.
		if (listener != null && listener.onClick != null)
			listener.onClick (target.gameObject);
		return null;
	}

	public static string Describe (GameObject shop) {
		Transform t = shop.transform;
		string s = "the shop is gone";
		if (t.parent != null) {
			// Exact float match against TabMarkerX; a marker between positions gives -1.
			int tab = Array.IndexOf (TabMarkerX, t.FindChild ("ShowButton").localPosition.x);
			s = "gold " + Text (t, "Label") + ", tab " + (tab < 0 ? "?" : Tabs[tab]);
			Transform marker = t.FindChild ("SpriteSelect");
			for (int i = 0; i < 4; i++) {
				Transform row = t.FindChild ("GameObject/item" + i);
				// Rows switched off on their own, such as item3 on the Prop tab, are left out.
				if (!row.gameObject.activeSelf)
					continue;
				s += "\nitem" + i + ": " + Sprite (row, "Sprite") + ", " + Sprite (row, "SpriteName") + ", \"" + Text (row, "SpriteExplain") + "\"";
				if (Shown (row, "Money"))
					s += ", price " + Text (row, "Money/Label");
				if (Shown (row, "UpdateLevel"))
					s += ", button " + Sprite (row, "UpdateLevel/Background");
				if (Shown (row, "Level/level0"))
					s += ", stars " + Enumerable.Range (0, 4).Count (j => Sprite (row, "Level/level" + j) == "xing") + "/4";
				if (Shown (row, "ShowPropNum"))
					s += ", owned " + Text (row, "ShowPropNum/Label");
				// The marker names the row whose y it shares.
				if (marker.gameObject.activeSelf && marker.localPosition.y == row.localPosition.y)
					s += ", default character";
			}
			if (Shown (t, "BuyMessage"))
				s += "\nmessage " + Sprite (t, "BuyMessage/Sprite");
		}
		s += "\nscreens:";
		// A destroyed screen stays in mUI but has no parent, so it is skipped.
		foreach (GameObject screen in Share.mUIManager.mUI)
			if (screen.transform.parent != null && screen.activeSelf)
				s += " " + screen.name;
		return s + (DecYeZiManager.getInstanse ().mMenuStyle.activeSelf ? "; menu decoration shown" : "");
	}

	/// <summary>
	/// Unlike Click, this checks only the object's own flag, not its ancestors; the path must exist
	/// or FindChild's null throws.
	/// </summary>
	private static bool Shown (Transform t, string path) {
		return t.FindChild (path).gameObject.activeSelf;
	}

	/// <summary>
	/// The path must exist and carry a UILabel.
	/// </summary>
	public static string Text (Transform t, string path) {
		return t.FindChild (path).GetComponent<UILabel> ().text;
	}

	/// <summary>
	/// The path must exist and carry a UISprite.
	/// </summary>
	public static string Sprite (Transform t, string path) {
		return t.FindChild (path).GetComponent<UISprite> ().spriteName;
	}
}
