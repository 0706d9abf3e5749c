/*
 * The tests drive the game with text commands through Game.Do and check the text picture that
 * Game.Picture returns. start points GAME_DATA at a fresh folder and calls restart. restart clears
 * the static fields of four game types so each run begins the way a new process would. daysPass
 * edits the save file and restarts, and enter plays up to a chosen level. Every test shares the
 * static data field and the game's statics, so parallel running is switched off for the assembly.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Saber.Constant;
using Saber.Scenes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as a player does, on saved files of its own, and clicks through it.</summary>
public class GameTests
{
	/// <summary>
	/// Holds the save folder of the current test; start sets it and daysPass reads it.
	/// </summary>
	static string data;
	/// <summary>
	/// This is a property, so each use calls GetInstance again after restart has cleared the
	/// statics, rather than holding an instance cached before the restart.
	/// </summary>
	static MyEnvironment env { get { return MyEnvironment.GetInstance(); } }

	/// <summary>A first start on new saved files; screen is the "Main" parameter that a level leaves.</summary>
	static void start(string screen = null, bool low = false)
	{
		// A new Guid for each start keeps every test on its own saved files under the system temp
		// folder.
		data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
		Environment.SetEnvironmentVariable("GAME_DATA", data);
		restart(screen, low);
	}

	/// <summary>The game's statics as a new process has them, then the start.</summary>
	static void restart(string screen = null, bool low = false)
	{
		// Sets every static field that is neither readonly nor const back to its default: value
		// types get a new default instance (0 or false) and references become null.
		foreach(Type t in new[] { typeof(MyEnvironment), typeof(SceneManager), typeof(GameController), typeof(testAndroid) })
			foreach(FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsInitOnly && !f.IsLiteral))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		// This runs after the clearing loop, because that loop would wipe a scene parameter set
		// earlier.
		if(screen != null) SceneManager.GetInstance().SetSceneParams("Main", screen);
		Game.Start(low);
	}

	/// <summary>Starts again as if the game was last played that many days ago.</summary>
	static void daysPass(int days)
	{
		string file = Path.Combine(data, "data");
		// The save file is a single line of space-separated values, and index 5 holds a day count.
		string[] v = File.ReadAllText(file).Split(' ');
		// Lowering that count makes the last play seem earlier; for example, with 2 days a value
		// of 10 becomes 8.
		v[5] = int.Parse(v[5]) - days + "";
		File.WriteAllText(file, string.Join(" ", v));
		// restart keeps the same data folder, so the game reads the edited file.
		restart();
	}

	/// <summary>
	/// Runs the commands in order and returns the picture after the last one; with no commands it
	/// only returns the picture.
	/// </summary>
	static string play(params string[] lines)
	{
		foreach(string line in lines) Game.Do(line);
		return Game.Picture();
	}

	/// <summary>Completes the first levels of world 1 with three stars and opens level n from the level list.</summary>
	static string enter(int n, bool low = false)
	{
		start(null, low);
		// env.Lv serves as the loop counter, so finish(3) records three stars on levels 1 to n-1;
		// for n = 5 that covers levels 1 to 4.
		for(env.Lv = 1; env.Lv < n; env.Lv++) env.finish(3);
		// "click back" closes the daily reward shown on a first start, and the level number is
		// padded, so 2 gives "level02".
		return play("click back", "click scene1", "click level" + n.ToString("00"));
	}

	[Fact]
	public void WorldTile_opens_an_owned_world_and_tells_what_a_locked_one_needs()
	{
		start();
		Assert.Contains("scene: <scene1> World 1 0/90 <scene2> World 2 [lock] 30 to Unlock", play("click back"));
		Assert.Contains("buy_scene: World locked <back> Needs 30 stars", play("click scene2"));
		// Clicking a locked world leaves the current level unchanged.
		Assert.Equal(1, env.Lv);
		Assert.Contains("level: <level01>", play("click back", "click scene1"));
	}

	[Fact]
	public void WorldUnlocks_when_the_stars_of_all_worlds_reach_its_request()
	{
		start();
		// Levels 1 to 9 at three stars give 27, and two stars on level 10 give 29, one short of
		// the 30 that world 2 needs.
		for(env.Lv = 1; env.Lv < 10; env.Lv++) env.finish(3);
		env.finish(2);
		Assert.Equal(0, env.getScene(2).have);
		env.finish(3);
		// After the loop Lv stays at 10, so a later one-star finish leaves the total at 30, and a
		// level keeps its best stars.
		env.finish(1);
		Assert.Equal(30, env.getScene(1).star);
		Assert.Equal(1, env.getScene(2).have);
		Assert.Equal(0, env.getScene(3).have);
	}

	[Fact]
	public void MainParameter_opens_its_screen_and_back_returns_to_the_world_list()
	{
		start("shop");
		Assert.Contains("shop: Guns <back>", Game.Picture());
		Assert.Contains("scene: <scene1>", play("click back"));
	}

	[Fact]
	public void CoinPack_shows_its_price_and_adds_cash_only_when_paid()
	{
		start("recharge");
		// The first click is unpaid and only shows the price, so cash stays at the starting 1000;
		// once paid, 1000 + 3000 gives 4000.
		Assert.Contains("<coin2> 3000 coins $1.99", play("click coin2"));
		Assert.Equal(1000, env.Cash);
		testAndroid.paid = true;
		play("click coin2");
		Assert.Equal(4000, env.Cash);
	}

	[Fact]
	public void CashPopup_copies_the_label_when_high_and_reuses_it_when_low()
	{
		start("recharge");
		testAndroid.paid = true;
		// Splitting on the label yields one more part than there are copies, so 3 parts means two
		// popups.
		Assert.Equal(2, play("click coin1", "click coin1").Split("caocaocao: +1000").Length - 1);
		Assert.DoesNotContain("+1000", play("wait 1.5"));
		// In low mode the second purchase reuses the same label, which now shows +3000 in place of
		// +1000.
		start("recharge", true);
		testAndroid.paid = true;
		string p = play("click coin1", "click coin2");
		Assert.Contains("icon: [qian01]\n text: +3000", p);
		Assert.DoesNotContain("+1000", p);
	}

	[Fact]
	public void DailyReward_fades_in_today_and_grants_it_once_after_half_a_second()
	{
		start();
		Assert.Contains("daily: Daily reward <back> Day 1 X  100 received Day 2 X  200 unreceived", Game.Picture());
		// At 0.3 s the reward is not yet paid; by 0.6 s it has added 100 to reach 1100.
		play("wait 0.3");
		Assert.Equal(1000, env.Cash);
		play("wait 0.3");
		Assert.Equal(1100, env.Cash);
		play("click back", "click scene1", "click back", "wait 1");
		Assert.Equal(1100, env.Cash);
		start();
		// Closing the panel before half a second has passed leaves the reward unpaid.
		play("click back", "wait 1");
		Assert.Equal(1000, env.Cash);
	}

	[Fact]
	public void DailyRun_grows_on_the_next_day_and_starts_again_after_a_missed_day_or_the_last_award()
	{
		start();
		daysPass(1);
		Assert.Equal((2, 2, true), (env.dd, env.game_days, env.daily));
		Assert.Contains("Day 1 X  100 received Day 2 X  200 received Day 3", Game.Picture());
		// Skipping a day resets the run to 1; six more single days lead to day 7, and the day
		// after that starts over at 1.
		daysPass(2);
		Assert.Equal(1, env.dd);
		for(int day = 2; day <= 7; day++) daysPass(1);
		Assert.Equal(7, env.dd);
		daysPass(1);
		Assert.Equal(1, env.dd);
	}

	[Fact]
	public void SavedState_survives_a_restart()
	{
		start();
		// The one-second wait collects the 100 reward before level 1 is finished with two stars.
		play("wait 1", "click back", "click scene1", "click level01");
		env.finish(2);
		Assert.True(env.Freshman);
		restart();
		Assert.Equal((1100, 1, 2), (env.Cash, env.game_days, env.getLevel(1).star));
		// The restart happens on the same day, so no new daily reward is offered.
		Assert.False(env.Freshman || env.daily);
		Assert.Contains("scene: <scene1>", Game.Picture());
	}

	[Fact]
	public void LevelTile_shows_number_stars_lock_and_bonus_and_plays_only_open_levels()
	{
		start();
		// Two stars on level 1 open level 2 only; level03 stays locked and level05 is the bonus
		// tile.
		env.finish(2);
		string p = play("click back", "click scene1");
		Assert.Contains("<level01> [xiaoguanqia01] 1 * * <level02> [xiaoguanqia01] 2 <level03> [xiaoguanqia01] locked", p);
		Assert.Contains("<level05> [jiangli01] locked", p);
		Assert.StartsWith("[Main]", play("click level03"));
		Assert.StartsWith("[Playing]", play("click level02"));
		Assert.Equal(2, env.Lv);
		Assert.True(File.Exists(Path.Combine(data, "diyici")));
		Assert.StartsWith("[Playing_Low]", enter(1, true));
		// In low mode the Loading scene receives Playing_Low as its target.
		Assert.Equal("Playing_Low", ((Hashtable)SceneManager.GetInstance().GetSceneParams("Loading"))["Scene"]);
	}

	[Fact]
	public void LevelStart_shows_the_tips_the_guide_or_the_gun_shop_and_quits_without_a_level()
	{
		Assert.Contains("tips_panel: Hit the target <ok> Reach", enter(2));
		Assert.Contains("playing_title", play("click ok"));
		enter(1);
		Assert.Contains("guide: Tap to shoot <go>", play("click ok"));
		// On the first run Escape stays in Playing; after a restart the same path returns to Main.
		Assert.StartsWith("[Playing]", play("click go", "key Escape"));
		restart();
		Assert.StartsWith("[Main]", play("click scene1", "click level01", "click ok", "click go", "key Escape"));
		start();
		// Thirty stars unlock world 2, whose first level asks for a gun.
		for(env.Lv = 1; env.Lv <= 10; env.Lv++) env.finish(3);
		Assert.Contains("buy_gun_panel", play("click back", "click scene2", "click level01"));
		Assert.Contains("shop: Guns", play("click shop"));
		// There is no level 31, so loading Playing falls back to Main after 0.1 s.
		env.Lv = 31;
		Application.LoadLevel("Playing");
		Assert.Contains("[Main] cash 1000\n level:", play("wait 0.1"));
	}

	[Fact]
	public void Pause_comes_from_the_button_escape_and_back_after_an_ad_and_never_while_the_bullet_flies()
	{
		enter(2);
		play("click ok");
		Assert.Contains("pause_panel: Paused", play("click pause"));
		// A paused game stops time.
		Assert.Equal(0, Time.timeScale);
		Assert.DoesNotContain("pause_panel", play("click back"));
		Assert.Contains("pause_panel", play("key Escape"));
		Assert.DoesNotContain("pause_panel", play("key Escape"));
		// With the ads flag set, Escape clears the flag rather than pausing.
		testAndroid.ads = true;
		Assert.DoesNotContain("pause_panel", play("key Escape"));
		Assert.False(testAndroid.ads);
		// While the bullet from hit 1 is in flight, neither Escape nor the pause button opens the
		// panel.
		Assert.DoesNotContain("pause_panel", play("hit 1", "key Escape", "click pause"));
		Assert.Contains("1/12 X 4", play("wait 1"));
		enter(5);
		Assert.Contains("bonus_pause_panel: Bonus paused", play("click ok", "click pause"));
	}

	[Fact]
	public void EagleEye_costs_1000_once_or_opens_the_coin_packs()
	{
		enter(2);
		Assert.Contains("buy_booster_panel", play("click ok", "click eagle_eye"));
		Assert.DoesNotContain("buy_booster_panel", play("click buy_booster", "click eagle_eye"));
		// The starting 1000 minus the 1000 cost leaves 0.
		Assert.Equal(0, env.Cash);
		Assert.True(GameController.instance.magic);
		enter(2);
		env.Cash = 500;
		Assert.Contains("purchase_panel: Coins <back> <coin1>", play("click ok", "click eagle_eye", "click buy_booster"));
		testAndroid.paid = true;
		Assert.Contains("buy_booster_panel", play("click coin1", "click back"));
		play("click buy_booster");
		// The paid pack raises 500 to 1500, and the booster cost brings it back to 500.
		Assert.Equal((500, 1), (env.Cash, env.Booster_time));
	}

	[Fact]
	public void Winning_asks_once_for_a_rating_records_the_stars_reached_and_opens_the_next_level()
	{
		enter(2);
		Assert.Contains("rate_panel", play("click ok", "hit 12", "wait 1"));
		Assert.Contains("succeed_panel", play("click later"));
		// Reaching the target of 12 gives one star and opens level 3.
		Assert.Equal((1, 1), (env.getLevel(2).star, env.getLevel(3).have));
		Assert.Contains("0/13 X 5", play("click next", "click ok"));
		// 32 points against level 3's target of 13 give two stars, and the rating is not asked a
		// second time.
		Assert.Contains("succeed_panel", play("hit 32", "wait 1"));
		Assert.Equal(2, env.getLevel(3).star);
		Assert.Contains("tips_panel", play("click refresh"));
		Assert.Contains("0/13 X 5", play("click ok"));
	}

	[Fact]
	public void Losing_comes_with_the_last_bullet_short_of_the_target()
	{
		enter(2);
		play("click ok");
		// Four shots of 2 leave 8/12 with one bullet; the fifth ends at 10, short of 12.
		for(int shot = 1; shot < 5; shot++) play("hit 2", "wait 1");
		Assert.Contains("8/12 X 1", Game.Picture());
		Assert.Contains("failed_panel: Failed", play("hit 2", "wait 1"));
		Assert.Equal(0, env.getLevel(2).complete);
	}

	[Fact]
	public void Boards_show_the_score_against_the_target_but_in_bonus_and_freshman_and_the_bullets_or_time_left()
	{
		enter(2);
		Assert.Contains("playing_title: 3/12 X 4", play("click ok", "hit 3", "wait 1"));
		enter(1);
		// The freshman level 1 shows only the score, with no target.
		Assert.Contains("playing_title: 3 X 4", play("click ok", "click go", "hit 3", "wait 1"));
		enter(5);
		Assert.Contains("playing_title: 0 INF <pause> <eagle_eye>\n time_panel: 30/30s", play("click ok"));
	}

	[Fact]
	public void BonusLevel_has_unlimited_bullets_and_ends_won_when_time_is_up()
	{
		enter(5);
		Assert.Contains("bonus_tips_panel", Game.Picture());
		play("click ok");
		// Twelve hits of 1 give a score of 6, which means only one hit of each quick pair counts.
		for(int shot = 0; shot < 6; shot++) play("hit 1", "hit 1", "wait 0.6");
		Assert.Contains("playing_title: 6 INF", Game.Picture());
		// Once the 30-second timer runs out, the bonus level counts as completed.
		Assert.Contains("bonus_finish_panel", play("wait 30", "click later"));
		Assert.Equal(1, env.getLevel(5).complete);
	}

	[Fact]
	public void EndButtons_return_to_the_level_list_shop_and_coin_shop_and_next_ends_a_world()
	{
		enter(2);
		play("click ok", "hit 50", "wait 1", "click later");
		Assert.Contains("level: <level01>", play("click quit"));
		enter(2);
		Assert.Contains("shop: Guns", play("click ok", "hit 50", "wait 1", "click later", "click Store"));
		enter(2, true);
		Assert.Contains("[Main_Low] cash 1000\n recharge: Coins", play("click ok", "hit 50", "wait 1", "click later", "click purchase", "click back", "click Recharge"));
		// Time runs again after going from the end panel to the coin shop.
		Assert.Equal(1, Time.timeScale);
		enter(30);
		// Level 30 is the last of world 1, so next goes back to the world list.
		Assert.Contains("[Main] cash 1000\n scene: <scene1>", play("click ok", "hit 50", "wait 1", "click later", "click next"));
	}

	[Fact]
	public void HitPopup_shows_each_hit_at_the_aim_point_for_a_moment()
	{
		enter(2);
		Assert.Contains("caocaocao: +7", play("click ok", "hit 7", "wait 0.6"));
		// The popup sits at a zero offset on its anchor.
		Assert.Equal(new Vector2(0, 0), GameObject.Find("caocaocao").GetComponent<UIAnchor>().relativeOffset);
		// A hit worth 0 shows no popup.
		Assert.DoesNotContain("caocaocao", play("hit 0", "wait 1"));
	}
}
