/*
 * Drives the in-level UI as a small state machine. Change(GameUistatus) moves the current state
 * into last, stores the new one in now, then the private Change() shows or hides panels and pauses
 * or resumes the GameController according to now and sometimes last. Clicks arrive through
 * ButtonClick and the Escape key through LateUpdate's call to back; both map the current state
 * plus the button name to a state change or a scene load. Scene exits set SceneManager parameters
 * and load Main directly on high-end devices, or go through the Loading scene otherwise. The game
 * field is filled from GameController.instance, and LateUpdate and ButtonClick rely on Start
 * having set it.
 */
using System.Collections;
using Jalrinor.Cs;
using Jalrinor.UI;
using UnityEngine;
using Saber.Scenes;
using Saber.Constant;


public class PlayingButton : UIButtonListenner {
	public GameObject daoju_use;
	/// <summary>
	/// Current UI state; Change(GameUistatus) copies the old value into last before replacing it,
	/// so last holds the state just left.
	/// </summary>
	public GameUistatus now;
	public GameUistatus last;
	GameController game;
	public UILabel score_board, bullet_board;


	public GameObject left, right;
	public GameObject daoju;


	public GameObject playing_title;
	public GameObject failed_panel;
	public GameObject succeed_panel;
	public GameObject pause_panel;
	public GameObject tips_panel;
	public GameObject time_panel;
	public GameObject feidie_panel;
	public GameObject rate_panel;
	public GameObject buy_gun_panel;
	public GameObject purchase_panel;

	public GameObject resource_title;

	public GameObject buy_booster_panel;
	public GameObject bonus_finish_panel,bonus_tips_panel,bonus_pause_panel;
	public GameObject tips1,tips2,guide;

	SceneManager sceneManager;
	MyEnvironment environment;
	NGUITime n_time;
	/// <summary>
	/// Activates t and recurses into its children, except that a transform carrying a NotShow
	/// component is activated itself while its subtree is left as it was, so on() can reveal a
	/// panel without waking children marked to stay hidden.
	/// </summary>
	void show(Transform t) {
		t.gameObject.SetActive(true);
		if (t.GetComponent<NotShow>() != null)return;
		for (int i = 0; i < t.GetChildCount(); i++) {
			show(t.GetChild(i));
		}
	}
	void on(GameObject g) {
		if(g != null)show(g.transform);
	}
	/// <summary>
	/// Unlike on(), deactivates the whole hierarchy with no NotShow exception; both ignore null.
	/// </summary>
	void off(GameObject g) {
		if(g != null)GameObjectUtils.SetActiveRecursively(g, false);
	}
	/// <summary>
	/// Caches the NGUITime component from time_panel on first use and passes both values to it
	/// unchanged.
	/// </summary>
	public void setTime(float t, float z) {
		if(n_time == null) {
			n_time = time_panel.GetComponent<NGUITime>();
		}
		n_time.setTime(t, z);

	}

	/// <summary>
	/// The scene manager and environment are resolved here so Start and the scene exits can use
	/// them.
	/// </summary>
	public override void Awake() {
		sceneManager = SceneManager.GetInstance();
		environment = MyEnvironment.GetInstance();
		base.Awake();
	}


	/// <summary>
	/// Shows only the buy-gun panel and hides the rest; the booster and item panels are touched
	/// only when environment.getHigh() is true, so on the low setting they keep their state.
	/// </summary>
	void buyGun() {
		GameObjectUtils.SetActiveRecursively(buy_gun_panel, true);
		GameObjectUtils.SetActiveRecursively(playing_title, false);
		GameObjectUtils.SetActiveRecursively(failed_panel, false);
		GameObjectUtils.SetActiveRecursively(succeed_panel, false);
		GameObjectUtils.SetActiveRecursively(pause_panel, false);
		GameObjectUtils.SetActiveRecursively(time_panel, false);
		GameObjectUtils.SetActiveRecursively(feidie_panel, false);
		GameObjectUtils.SetActiveRecursively(rate_panel, false);
		GameObjectUtils.SetActiveRecursively(resource_title, false);
		GameObjectUtils.SetActiveRecursively(bonus_tips_panel, false);
		GameObjectUtils.SetActiveRecursively(tips_panel, false);
		GameObjectUtils.SetActiveRecursively(guide, false);
		if(environment.getHigh()) {
			GameObjectUtils.SetActiveRecursively(daoju, false);
			GameObjectUtils.SetActiveRecursively(daoju_use, false);
			GameObjectUtils.SetActiveRecursively(buy_booster_panel, false);
			GameObjectUtils.SetActiveRecursively(purchase_panel, false);
		}
		GameObjectUtils.SetActiveRecursively(bonus_finish_panel, false);
		GameObjectUtils.SetActiveRecursively(bonus_pause_panel, false);


	}

	/// <summary>
	/// Resets the screen to the tips view. For a freshman game only the title, success, resource
	/// and tips1/tips2 objects are hidden; otherwise every panel is hidden and exactly one tips
	/// panel is shown, bonus_tips_panel in bonus mode and tips_panel in the others.
	/// </summary>
	void closeOther() {
		if(game.freshman) {
			GameObjectUtils.SetActiveRecursively(playing_title, false);
			GameObjectUtils.SetActiveRecursively(succeed_panel, false);
			GameObjectUtils.SetActiveRecursively(resource_title, false);
			GameObjectUtils.SetActiveRecursively(tips1, false);
			GameObjectUtils.SetActiveRecursively(tips2, false);
		} else {

			GameObjectUtils.SetActiveRecursively(buy_gun_panel, false);
			GameObjectUtils.SetActiveRecursively(playing_title, false);
			GameObjectUtils.SetActiveRecursively(failed_panel, false);
			GameObjectUtils.SetActiveRecursively(succeed_panel, false);
			GameObjectUtils.SetActiveRecursively(pause_panel, false);
			GameObjectUtils.SetActiveRecursively(time_panel, false);
			GameObjectUtils.SetActiveRecursively(feidie_panel, false);
			GameObjectUtils.SetActiveRecursively(rate_panel, false);
			GameObjectUtils.SetActiveRecursively(resource_title, false);
			if(game.game_mode != GameMode.bonus) {
				GameObjectUtils.SetActiveRecursively(bonus_tips_panel, false);
				GameObjectUtils.SetActiveRecursively(tips_panel, true);
			} else {
				GameObjectUtils.SetActiveRecursively(tips_panel, false);
				GameObjectUtils.SetActiveRecursively(bonus_tips_panel, true);
			}
			GameObjectUtils.SetActiveRecursively(guide, false);
			if(environment.getHigh()) {
				GameObjectUtils.SetActiveRecursively(daoju, false);
				GameObjectUtils.SetActiveRecursively(buy_booster_panel, false);
				GameObjectUtils.SetActiveRecursively(purchase_panel, false);
				GameObjectUtils.SetActiveRecursively(daoju_use, false);
			}

			GameObjectUtils.SetActiveRecursively(bonus_finish_panel, false);
			GameObjectUtils.SetActiveRecursively(bonus_pause_panel, false);

		}

	}
	/// <summary>
	/// Applies the state in now. Some cases also read last to undo only what the previous state
	/// opened; for example playing closes the pause panels only when last is pause, leaving other
	/// panels untouched.
	/// </summary>
	void Change() {
		switch(now) {
			case GameUistatus.buy_gun:
				buyGun();
				break;
			case GameUistatus.guide:
				on(guide);
				game.ChangeStatus(GameStatus.guide);
				off(tips_panel);
				off(bonus_tips_panel);
				break;
			case GameUistatus.tips:
				closeOther();
				game.GoOn();
				break;
			case GameUistatus.rate:
				off(playing_title);
				off(time_panel);
				on(rate_panel);
				break;

			case GameUistatus.playing:
				on(playing_title);
				game.GoOn();
				if(game.game_mode == GameMode.bonus) {
					on(time_panel);
				}

				// Entering play straight from none closes whichever tips panel closeOther opened.
				if(last == GameUistatus.none) {

					off(tips_panel);
					off(bonus_tips_panel);
				}

				if(last == GameUistatus.buy_booster) {
					off(buy_booster_panel);
				}

				if(last == GameUistatus.pause) {
					off(pause_panel);
					off(bonus_pause_panel);
				}

				// Leaving the guide disables paobaji and yidongbaji on the controller and destroys
				// the show_target object if one exists.
				if(last == GameUistatus.guide) {
					off(guide);
					game.paobaji.enabled = false;
					game.yidongbaji.enabled = false;
					if(game.show_target != null)
						Destroy(game.show_target.gameObject);
				}




				break;
			case GameUistatus.failed:
				AudioManager.Instance.Fail();
				on(resource_title);
				off(daoju);
				off(daoju_use);
				on(failed_panel);
				off(playing_title);
				off(time_panel);


				break;
			case GameUistatus.pause:



				game.pause();
				if(game.game_mode == GameMode.bonus) {
					on(bonus_pause_panel);
				} else {
					on(pause_panel);
				}
				break;
			case GameUistatus.purchase:
				on(purchase_panel);
				off(buy_booster_panel);
				off(playing_title);



				FlurryLogger.Instance.Coins_Open("game_shop");
				break;
			case GameUistatus.succeed:


				AudioManager.Instance.Win();
				on(resource_title);
				off(daoju);
				off(daoju_use);
				if(game.game_mode == GameMode.bonus) {
					on(bonus_finish_panel);
				} else {
					on(succeed_panel);
				}
				off(playing_title);
				off(time_panel);
				off(rate_panel);

				break;
			case GameUistatus.buy_booster:
				game.pause();
				on(buy_booster_panel);

				// Coming back from purchase restores the playing title that the purchase case hid
				// and closes the purchase panel.
				if(last == GameUistatus.purchase) {
					on(playing_title);
					off(purchase_panel);
				}
				break;

		}
	}
	/// <summary>
	/// The feature view is hidden when leaving pause, succeed or failed and shown when entering one
	/// of them, so a move such as pause to failed hides it and then shows it again.
	/// </summary>
	public void Change(GameUistatus u) {
		if(now == GameUistatus.pause || now == GameUistatus.succeed || now == GameUistatus.failed) {
			testAndroid.hideFeatureview();
		}
		if(u == GameUistatus.pause || u == GameUistatus.succeed || u == GameUistatus.failed) {
			testAndroid.showFeatureview();
		}
		last = now;
		now = u;
		Change();
	}
	/// <summary>
	/// Shows a as a fraction of b, e.g. 3 and 10 give "3/10".
	/// </summary>
	public void changeScore(int a, int b) {
		score_board.text = a + "/" + b;
	}
	/// <summary>
	/// Outside bonus mode and freshman games the target comes from level.task_b[0], e.g. 4 with a
	/// target of 12 shows "4/12"; otherwise only the count is shown.
	/// </summary>
	public void changeScore(int a) {
		if(game == null) {
			game = GameController.instance;
		}
		if(game.game_mode != GameMode.bonus && !game.freshman) {
			score_board.text = a + "/" + game.level.task_b[0];
		} else {
			score_board.text = a + "";
		}
	}
	void Start() {

		if(game == null) {
			game = GameController.instance;
		}
		// When game.l is null the player is sent back through quit and no UI state is set.
		if(game.l == null) {
			quit();

		} else {
			// Tips are shown directly when environment.Scene is at most environment.Item[0] + 1 or
			// the Caocaocao flag is set; e.g. with Item[0] = 3, scenes up to 4 skip the buy-gun
			// panel and scene 5 shows it.
			if(environment.Scene <= environment.Item[0] + 1 || Caocaocao.FUCKSHIT) {
				Change(GameUistatus.tips);
			} else {

				Change(GameUistatus.buy_gun);
			}
		}

	}
	public void zidan(int a) {
		if(game == null) {
			game = GameController.instance;
		}
		// Bonus mode shows INF instead of a count.
		if(game.game_mode == GameMode.bonus) {
			bullet_board.text = "INF";
		} else {
			bullet_board.text = "X " + a;
		}
	}

	/// <summary>
	/// Escape is ignored while the game status is fly, matching the same guard in ButtonClick.
	/// </summary>
	void LateUpdate() {
		if(game.game_status == GameStatus.fly)
			return;

		if(Input.GetKeyDown(KeyCode.Escape)) {
			back();
			AudioManager.Instance.click();
		}

	}

	/// <summary>
	/// Sets the Main scene's parameter to "level"; high-end devices load Main directly, others load
	/// Loading with Main_Low as its Scene parameter. Recharge and shop follow the same route with
	/// "recharge" and "shop".
	/// </summary>
	void quit() {
		testAndroid.hideFeatureview();
		sceneManager.SetSceneParams("Main", "level");
		if(environment.getHigh()) {
			Application.LoadLevel("Main");

		} else {
			Hashtable _params = new Hashtable();
			_params.Add("Scene", "Main_Low");

			sceneManager.SetSceneParams("Loading", _params);

			Application.LoadLevel("Loading");

		}
	}
	void Recharge() {
		testAndroid.hideFeatureview();
		sceneManager.SetSceneParams("Main", "recharge");
		if(environment.getHigh()) {
			Application.LoadLevel("Main");

		} else {
			Hashtable _params = new Hashtable();
			_params.Add("Scene", "Main_Low");
			sceneManager.SetSceneParams("Loading", _params);

			Application.LoadLevel("Loading");

		}
	}
	void shop() {
		testAndroid.hideFeatureview();
		sceneManager.SetSceneParams("Main", "shop");
		if(environment.getHigh()) {
			Application.LoadLevel("Main");
		} else {
			Hashtable _params = new Hashtable();
			_params.Add("Scene", "Main_Low");
			sceneManager.SetSceneParams("Loading", _params);
			Application.LoadLevel("Loading");
		}
	}
	/// <summary>
	/// Resumes and restarts the level through the controller, then returns to tips, which runs
	/// closeOther and calls GoOn again.
	/// </summary>
	void refresh() {
		game.GoOn();
		game.refresh();
		Change(GameUistatus.tips);
	}

	/// <summary>
	/// Shared by Escape and the Back buttons. A visible ad is closed first and nothing else
	/// happens; otherwise each state maps to its parent, e.g. pause and buy_booster return to
	/// playing, purchase to buy_booster, rate to succeed, and failed and succeed leave the level.
	/// </summary>
	public void back() {
		if(testAndroid.isAdsShowing()) {
			testAndroid.hideAds();
			return;
		}


		if(now == GameUistatus.buy_gun) {
			shop();
			return;
		}

		// A freshman game cannot pause; it quits only when environment.Freshman is false,
		// otherwise the key does nothing.
		if(now == GameUistatus.playing) {
			if(!game.freshman) {
				Change(GameUistatus.pause);
			} else if(!environment.Freshman) {
				quit();
			}
			return;
		}


		if(now == GameUistatus.guide) {
			Change(GameUistatus.playing);
			// The controller status is set to wait after the playing case has already called GoOn.
			game.ChangeStatus(GameStatus.wait);

			return;
		}

		if(now == GameUistatus.rate) {
			Change(GameUistatus.succeed);
			return;
		}
		if(now == GameUistatus.pause) {
			Change(GameUistatus.playing);
			return;
		}

		if(now == GameUistatus.buy_booster) {
			Change(GameUistatus.playing);
			return;
		}

		if(now == GameUistatus.failed) {
			quit();
			return;
		}
		if(now == GameUistatus.succeed) {
			quit();
			return;
		}
		if(now == GameUistatus.purchase) {
			Change(GameUistatus.buy_booster);
			return;
		}

		// From none, levels whose l.guide is set open the guide panel and set game_status to guide
		// directly, others go to playing; aim.kaishi runs in both branches.
		if(now == GameUistatus.none) {
			if(game.l.guide) {
				Change(GameUistatus.guide);
				game.game_status = GameStatus.guide;
			} else
				Change(GameUistatus.playing);
			game.aim.kaishi();
			return;
		}
	}
	/// <summary>
	/// If environment.nextLv() returns true the next level loads through Loading with the playing
	/// scene matching the device setting; otherwise the player returns to Main with parameter
	/// "scene".
	/// </summary>
	void next() {
		testAndroid.hideFeatureview();
		if(environment.nextLv()) {
			Hashtable _params = new Hashtable();
			if(environment.getHigh()) {
				_params.Add("Scene", "Playing");
			} else {
				_params.Add("Scene", "Playing_Low");
			}
			sceneManager.SetSceneParams("Loading", _params);
			Application.LoadLevel("Loading");
		} else {
			testAndroid.hideFeatureview();
			sceneManager.SetSceneParams("Main", "scene");
			if(environment.getHigh()) {
				Application.LoadLevel("Main");

			} else {
				Hashtable _params = new Hashtable();
				_params.Add("Scene", "Main_Low");

				sceneManager.SetSceneParams("Loading", _params);

				Application.LoadLevel("Loading");
			}
		}
	}
	/// <summary>
	/// Returns true when the click was handled. Checks run in order: the buy-gun state sends any
	/// button to the shop, fly status swallows all clicks, then the global names quit, Store,
	/// Recharge, refresh, Back/back and next are handled in any state before the state-specific
	/// names.
	/// </summary>
	public override bool ButtonClick(UIEvent button) {
		if(now == GameUistatus.buy_gun) {
			shop();
			return true;
		}
		if(game.game_status == GameStatus.fly)return true;

		if(button.name.Equals("quit")) {
			quit();
			return true;
		}

		if(button.name.Equals("Store")) {
			shop();
			return true;
		}
		if(button.name.Equals("Recharge")) {
			Recharge();
			return true;
		}
		if(button.name.Equals("refresh")) {
			refresh();
			return true;
		}
		if(button.name.Equals("Back") || button.name.Equals("back")) {
			back();
			return true;
		}
		if(button.name.Equals("next")) {
			next();
			return true;
		}
		// In the rate state any other button closes it to succeed; only a name containing ok also
		// opens rating.
		if(now == GameUistatus.rate) {
			Change(GameUistatus.succeed);
			if(button.name.Contains("ok")) {
				testAndroid.Rate();
				return true;
			} else {
				return true;
			}
		}

		if(now == GameUistatus.guide) {
			Change(GameUistatus.playing);
			game.ChangeStatus(GameStatus.wait);
			return true;
		}

		if(now == GameUistatus.none) {
			if(button.name.Equals("ok")) {
				if(game.l.guide) {
					Change(GameUistatus.guide);
					game.game_status = GameStatus.guide;
				} else
					Change(GameUistatus.playing);
				game.aim.kaishi();
				return true;
			} else {
				return false;
			}
		}
		if(now == GameUistatus.playing) {
			if(button.name.Equals("eagle_eye")) {
				// While magic is active eagle_eye is consumed without opening the booster panel.
				if(game.magic) {
					return true;
				}
				Change(GameUistatus.buy_booster);
				return true;
			} else if(button.name.Equals("pause")) {
				// game.pause is called here and again by the pause case of Change.
				game.pause();
				Change(GameUistatus.pause);
				return true;
			} else {
				return false;
			}
		}

		if(now == GameUistatus.buy_booster) {
			if(button.name.Equals("buy_booster")) {
				// A booster costs 1000 cash: with 1500 the balance becomes 500, the purchase and
				// booster use are logged (Booster_time is sent, then incremented), MagicBullet
				// fires and play resumes; with 999 the purchase panel opens instead.
				if(environment.Cash >= 1000) {
					environment.Cash -= 1000;
					FlurryLogger.Instance.Coins_Consume(environment.game_days, environment.Level_record, "buy_booster", 1000);
					FlurryLogger.Instance.Booster_Use(environment.game_days, environment.nLevel, environment.Booster_time++);
					game.MagicBullet();
					Change(GameUistatus.playing);
				} else {
					Change(GameUistatus.purchase);
				}
				return true;
			} else {
				return false;
			}
		}

		// succeed and failed have no final else; unmatched names fall through the later checks and
		// end at return false.
		if(now == GameUistatus.succeed) {
			if(button.name.Equals("ok")) {
				back();
				return true;
			} else if(button.name.Equals("shop")) {
				shop();
				return true;
			} else if(button.name.Equals("purchase")) {
				Change(GameUistatus.purchase);
				return true;
			}
		}
		if(now == GameUistatus.failed) {
			if(button.name.Equals("shop")) {
				shop();
				return true;
			} else if(button.name.Equals("purchase")) {
				Change(GameUistatus.purchase);
				return true;
			}
		}
		if(now == GameUistatus.purchase) {
			// In purchase only buttons carrying NGUICashItem are handled, through its Click.
			if(button.GetComponent<NGUICashItem>()) {
				button.GetComponent<NGUICashItem>().Click();
				return true;
			} else {
				return false;
			}
		}
		return false;
	}
}
