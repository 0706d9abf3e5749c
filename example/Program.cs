// The start. It does the engine's part: builds the scenes "Main", "Playing" and "Loading" in code
// (the _Low names load the same builders), loads "Main", then reads `click NAME`, `key Escape`,
// `wait SECONDS` and `hit N` from standard input and prints what is on screen after each line.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Jalrinor.UI;

public static class Game
{
	/// <summary>
	/// Sets the screen size first, because the menu sends a width under 800 through the Loading
	/// scene to Playing_Low. The closing Frame runs the Start methods, so MainButton has a screen
	/// open before the first picture is printed.
	/// </summary>
	public static void Start(bool low)
	{
		Screen.width = low ? 480 : 1280;
		Screen.height = low ? 320 : 720;
		Host.scenes["Main"] = Host.scenes["Main_Low"] = main;
		Host.scenes["Playing"] = Host.scenes["Playing_Low"] = playing;
		// Loading's Start reads the Hashtable that MainButton left under "Loading" and asks for
		// the scene under "Scene". The frame that ran Start then loads that scene and runs another
		// frame, so one input line can pass through Loading into Playing_Low.
		Host.scenes["Loading"] = () => label("text", obj("loading", null), "Loading...").gameObject.AddComponent<Loading>();
		Host.Load("Main");
		Host.Frame();
	}

	/// <summary>One line of input: a click on the active object of that name, a key, some seconds, or a shot's points.</summary>
	public static void Do(string line)
	{
		string[] w = line.Split(' ');
		// A hit goes to the root named game, where GameController sits. Find looks only at objects
		// that are active at every level from their root, and names such as back repeat across
		// panels, so it matches the first one that is showing. A hidden or absent name leaves g
		// null, and the line ends in the can't-do message.
		GameObject g = w.Length < 2 ? null : GameObject.Find(w[0] == "hit" ? "game" : w[1]);
		if(w[0] == "wait" && w.Length == 2) {
			// Seconds become frames of Host.frame (0.1 s), so wait 2 runs 20 frames. Each frame's
			// deltaTime is scaled by Time.timeScale, so while the game is paused the frames pass
			// but timers and WaitForSeconds stand still.
			for(int i = 0; i < Math.Round(float.Parse(w[1]) / Host.frame); i++) Host.Frame();
		} else if(w[0] == "key" && w.Length == 2) {
			// Only KeyCode names parse, and Escape is its only member; any other name throws.
			// Press keeps the key down for exactly one frame.
			Host.Press(Enum.Parse<KeyCode>(w[1]));
		} else if(g != null && w[0] == "click") {
			// Every component of g gets OnClick, and UIEvent hands it up to the nearest
			// UIButtonListenner. The frame after that runs Start on newly enabled scripts and any
			// scene load that the click asked for.
			g.SendMessage("OnClick");
			Host.Frame();
		} else if(g != null && w[0] == "hit") {
			// GameController.hit is private and takes an int, and the host finds it by reflection
			// from the argument's type. It acts only while playing with no shot in flight. The
			// points land after fly_time (0.5 s), and this frame spends only 0.1 of that, so a
			// later wait is needed to see them.
			g.SendMessage("hit", int.Parse(w[1]));
			Host.Frame();
		} else {
			Console.WriteLine("can't do: " + line + " (click NAME, key Escape, wait SECONDS, hit N)");
		}
	}

	/// <summary>The loaded scene and the player's cash, then each active screen with its buttons, labels and sprites.</summary>
	public static string Picture()
	{
		// MyEnvironment.GetInstance reads the save file on first use, and on a new day it also
		// writes that file.
		StringBuilder s = new StringBuilder("[" + Host.scene + "] cash " + Saber.Constant.MyEnvironment.GetInstance().Cash);
		// Each direct child of an active root counts as one screen. A screen whose draw adds
		// nothing, such as a hidden panel or a popup at rest, is left out.
		foreach(GameObject r in Host.roots.Where(r => r.activeSelf)) {
			for(int i = 0; i < r.transform.GetChildCount(); i++) {
				StringBuilder screen = new StringBuilder();
				draw(r.transform.GetChild(i), screen);
				if(screen.Length > 0) s.Append("\n " + r.transform.GetChild(i).name + ":" + screen);
			}
		}
		return s.ToString();
	}

	/// <summary>
	/// Walks the tree depth first: a button shows as &lt;name&gt;, an enabled label as its text,
	/// and a sprite as [name]. An inactive object hides its whole subtree, and a disabled label
	/// prints nothing.
	/// </summary>
	static void draw(Transform t, StringBuilder s)
	{
		if(!t.gameObject.activeSelf) return;
		if(t.GetComponent<UIEvent>() != null) s.Append(" <" + t.name + ">");
		UILabel l = t.GetComponent<UILabel>();
		if(l != null && l.enabled && l.text != "") s.Append(" " + l.text);
		UISprite p = t.GetComponent<UISprite>();
		if(p != null && p.spriteName != "") s.Append(" [" + p.spriteName + "]");
		for(int i = 0; i < t.GetChildCount(); i++) draw(t.GetChild(i), s);
	}

	static void Main(string[] args)
	{
		Start(args.Contains("low"));
		Console.WriteLine(Picture());
		// Blank lines are skipped without a picture. Every other line is trimmed, carried out and
		// followed by a fresh picture, until standard input ends.
		for(string line; (line = Console.ReadLine()) != null; ) {
			if(line.Trim() == "") continue;
			Do(line.Trim());
			Console.WriteLine(Picture());
		}
	}

	static GameObject obj(string name, GameObject parent, bool active = true)
	{
		GameObject g = new GameObject(name);
		// A new GameObject starts as a root, and setting its parent moves it under that parent.
		// While a builder runs, SetActive only records the state, and Load wakes everything after
		// the builder returns.
		if(parent != null) g.transform.parent = parent.transform;
		g.SetActive(active);
		return g;
	}

	static UILabel label(string name, GameObject parent, string text = "", bool active = true)
	{
		UILabel l = obj(name, parent, active).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	static GameObject button(string name, GameObject parent)
	{
		GameObject g = obj(name, parent);
		g.AddComponent<UIEvent>();
		return g;
	}

	static GameObject panel(string name, GameObject parent, string title, params string[] buttons)
	{
		// Panels start hidden and hold a title label plus one button for each name given.
		GameObject p = obj(name, parent, false);
		label("title", p, title);
		foreach(string b in buttons) button(b, p);
		return p;
	}

	/// <summary>A hidden label that dispear shows for a moment.</summary>
	static UILabel popup(GameObject parent)
	{
		UILabel l = label("text", parent);
		// The label and its dispear both start disabled. Enabling dispear shows the label, and
		// after its time (1 s by default) it turns both off again.
		l.enabled = false;
		l.gameObject.AddComponent<UIAnchor>();
		l.gameObject.AddComponent<dispear>().enabled = false;
		return l;
	}

	static void coins(GameObject parent)
	{
		for(int n = 1; n <= 5; n++) {
			GameObject c = button("coin" + n, parent);
			label("cash", c);
			label("dollar", c);
			c.AddComponent<NGUICashItem>();
		}
	}

	static void main()
	{
		GameObject ui = obj("UI", null);
		MainButton menu = ui.AddComponent<MainButton>();
		GameObject worlds = obj("scene", ui, false);
		for(int i = 1; i <= 3; i++) {
			GameObject w = button("scene" + i, worlds);
			GameObject all = obj("all_page", w);
			label("title", all, "World " + i);
			obj("icon", all).AddComponent<UITexture>();
			GameObject locked = obj("lock_page", all, false);
			obj("lock", locked).AddComponent<UISprite>().spriteName = "lock";
			label("unlock_num", locked);
			label("star_num", obj("unlock_page", all, false));
			w.AddComponent<NGUISceneItem>();
		}
		GameObject levels = obj("level", ui, false);
		levels.AddComponent<Caocaocao>();
		obj("camera", levels).AddComponent<UIDraggableCamera>();
		GameObject page = obj("page", obj("grid", levels));
		for(int n = 1; n <= 30; n++) {
			// Thirty items, as many as MyEnvironment has levels in each world, named level01 to
			// level30 by the 00 format.
			GameObject item = button("level" + n.ToString("00"), page);
			obj("icon", item).AddComponent<UISprite>();
			label("num", item);
			label("lock", item, "locked");
			obj("dark_star_group", item);
			GameObject stars = obj("star_group", item);
			for(int k = 1; k <= 3; k++) label("star_0" + k, stars, "*");
			item.AddComponent<UIButton>();
			item.AddComponent<NGUILevelItem>();
		}
		button("back", levels);
		GameObject shop = panel("shop", ui, "Guns", "back");
		GameObject recharge = panel("recharge", ui, "Coins", "back");
		coins(recharge);
		GameObject need = panel("buy_scene", ui, "World locked", "back");
		menu.buy_scene = need.AddComponent<buy_scene>();
		menu.buy_scene.label = label("need", need);
		GameObject daily = panel("daily", ui, "Daily reward", "back");
		for(int n = 1; n <= 7; n++) {
			GameObject award = obj("award" + n, daily);
			GameObject all = obj("all", award);
			label("day", all);
			label("cash", all);
			label("unrecieve", award, "unreceived", false);
			label("recieve", award, "received", false).gameObject.AddComponent<TweenAlpha>();
			award.AddComponent<NGUIDailyRewardItem>();
		}
		// This order must follow UIStatus (scene, level, shop, recharge, buy_scene, daily),
		// because Change shows screens[i] only where i equals the status. playing has no screen,
		// since Change loads a scene for it instead.
		menu.screens = new GameObject[] { worlds, levels, shop, recharge, need, daily };
		// The coin popup is a root of its own, outside UI, so Picture lists it only while its
		// label or icon sprite has something to show.
		GameObject cash = obj("cash_popup", null);
		ShopBuy buy = cash.AddComponent<ShopBuy>();
		buy.icon = obj("icon", cash).AddComponent<UISprite>();
		buy.text = popup(cash);
	}

	static void playing()
	{
		GameObject ui = obj("UI", null);
		PlayingButton pb = ui.AddComponent<PlayingButton>();
		GameObject title = pb.playing_title = obj("playing_title", ui, false);
		pb.score_board = label("score", title);
		pb.bullet_board = label("bullets", title);
		button("pause", title);
		pb.daoju = obj("daoju", title);
		button("eagle_eye", pb.daoju);
		pb.daoju_use = obj("daoju_use", title);
		pb.time_panel = obj("time_panel", ui, false);
		pb.time_panel.AddComponent<NGUITime>().label = label("time", pb.time_panel);
		pb.tips_panel = panel("tips_panel", ui, "Hit the target", "ok");
		// Every panel is built hidden, and this one is switched on so that a level opens on its
		// intro.
		pb.tips_panel.SetActive(true);
		pb.tips1 = label("tips1", pb.tips_panel, "Reach the score before the bullets run out").gameObject;
		pb.tips2 = label("tips2", pb.tips_panel, "More points, more stars").gameObject;
		pb.bonus_tips_panel = panel("bonus_tips_panel", ui, "Bonus: shoot all you can in time", "ok");
		pb.guide = panel("guide", ui, "Tap to shoot", "go");
		pb.pause_panel = panel("pause_panel", ui, "Paused", "back");
		pb.bonus_pause_panel = panel("bonus_pause_panel", ui, "Bonus paused", "back");
		pb.failed_panel = panel("failed_panel", ui, "Failed", "refresh", "quit");
		pb.succeed_panel = panel("succeed_panel", ui, "Level complete", "next", "refresh", "quit");
		pb.bonus_finish_panel = panel("bonus_finish_panel", ui, "Bonus finished", "next", "quit");
		pb.rate_panel = panel("rate_panel", ui, "Rate this game?", "ok", "later");
		pb.buy_gun_panel = panel("buy_gun_panel", ui, "This world needs a new gun", "shop");
		pb.resource_title = panel("resource_title", ui, "", "Store", "Recharge", "purchase");
		pb.purchase_panel = panel("purchase_panel", ui, "Coins", "back");
		coins(pb.purchase_panel);
		pb.buy_booster_panel = panel("buy_booster_panel", ui, "Eagle eye: 1000 coins", "buy_booster", "back");
		pb.feidie_panel = obj("feidie_panel", ui, false);
		// GameController sits on the root named game, which is where hit lines go. Its ui is set
		// here, before Load wakes the scene, so its Start can already report score and bullets.
		GameController game = obj("game", null).AddComponent<GameController>();
		game.ui = pb;
		game.paobaji = obj("paobaji", pb.guide).AddComponent<TweenAlpha>();
		game.yidongbaji = obj("yidongbaji", pb.guide).AddComponent<TweenAlpha>();
		game.show_target = label("target", pb.guide, "(target)").transform;
		GameObject sound = obj("audio", null);
		sound.AddComponent<AudioSource>();
		AudioManager audio = sound.AddComponent<AudioManager>();
		audio.fail_clip = new AudioClip("fail");
		audio.win_clip = new AudioClip("win");
		audio.click_clip = new AudioClip("click");
		Shoot shoot = obj("shoot", null).AddComponent<Shoot>();
		shoot.text = popup(shoot.gameObject);
	}
}
