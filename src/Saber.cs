using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Saber.Info;

namespace Saber.Info
{
	public class Coin { public string tips, dollar; public int cash; }
	public class DateAward { public int cash; }
	/// <summary>task_b holds the points for one, two and three stars.</summary>
	public class Level { public int have, bonus, complete, star; public bool guide; public int[] task_b; }
	public class Scene { public int have, star, star_request; }
}

namespace Saber.Constant
{
	/// <summary>
	/// The player's saved state and the game's data. The file "data" holds cash, guns, booster uses,
	/// days played, the day of the daily run, the last day played, the daily flag, then the stars of
	/// each level of each world (-1 while not complete).
	/// </summary>
	public class MyEnvironment
	{
		const int levels = 30;
		static readonly int[] coins = { 1000, 3000, 6500, 15000, 40000 };
		static readonly string[] dollars = { "$0.99", "$1.99", "$3.99", "$7.99", "$19.99" };
		static readonly int[] awards = { 100, 200, 300, 400, 500, 600, 1000 };
		static readonly int[] star_requests = { 0, 30, 60 };
		static MyEnvironment instance;
		public int Scene = 1, Lv = 1, Booster_time, game_days, dd;
		public int[] Item = new int[1];
		public bool Freshman, daily;
		public Action<int> onbuyCash;
		int cash = 1000, last_day;
		int[] stars = Enumerable.Repeat(-1, levels * star_requests.Length).ToArray();

		public static MyEnvironment GetInstance()
		{
			if(instance == null) {
				instance = new MyEnvironment();
				instance.load();
			}
			return instance;
		}
		/// <summary>
		/// The first start of a day counts a day played and moves the daily run on, or back to day 1
		/// after a missed day or the last award.
		/// </summary>
		void load()
		{
			Freshman = FileUtils.getInstance().ReadFile("diyici") == null;
			string text = FileUtils.getInstance().ReadFile("data");
			if(text != null) {
				int[] v = text.Split(' ').Select(int.Parse).ToArray();
				cash = v[0];
				Item[0] = v[1];
				Booster_time = v[2];
				game_days = v[3];
				dd = v[4];
				last_day = v[5];
				daily = v[6] == 1;
				stars = v.Skip(7).ToArray();
			}
			int today = (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay);
			if(today != last_day) {
				game_days++;
				dd = today == last_day + 1 && dd < awards.Length ? dd + 1 : 1;
				daily = true;
				last_day = today;
				save();
			}
		}
		void save()
		{
			int[] head = { cash, Item[0], Booster_time, game_days, dd, last_day, daily ? 1 : 0 };
			FileUtils.getInstance().WriteFile("data", string.Join(" ", head.Concat(stars)));
		}
		public int Cash { get { return cash; } set { cash = value; save(); } }
		public bool getHigh() { return Screen.width >= 800; }
		public int Level_record { get { return stars.Count(s => s >= 0); } }
		public int nLevel { get { return (Scene - 1) * levels + Lv; } }
		public Coin getCoin(int n) { return new Coin { cash = coins[n - 1], tips = coins[n - 1] + " coins", dollar = dollars[n - 1] }; }
		public DateAward getDateAward(int n) { return new DateAward { cash = awards[n - 1] }; }
		public void getAward(DateAward c)
		{
			daily = false;
			Cash += c.cash;
		}
		/// <summary>The store's answer to a paid coin pack.</summary>
		public void buyCash(int id)
		{
			Cash += coins[id];
			if(onbuyCash != null) onbuyCash(coins[id]);
		}
		/// <summary>Level n of the chosen world, or null past its ends; a level is open once the one before it is complete.</summary>
		public Level getLevel(int n)
		{
			if(n < 1 || n > levels) return null;
			int i = (Scene - 1) * levels + n - 1;
			return new Level {
				have = n == 1 || stars[i - 1] >= 0 ? 1 : 0,
				bonus = n % 10 == 5 ? 1 : 0,
				complete = stars[i] >= 0 ? 1 : 0,
				star = Math.Max(stars[i], 0),
				guide = i == 0,
				task_b = new int[] { 10 + n, 20 + n, 30 + n }
			};
		}
		/// <summary>A world is had once the stars of all worlds reach its star_request.</summary>
		public Scene getScene(int n)
		{
			return new Scene {
				star = stars.Skip((n - 1) * levels).Take(levels).Sum(s => Math.Max(s, 0)),
				star_request = star_requests[n - 1],
				have = stars.Sum(s => Math.Max(s, 0)) >= star_requests[n - 1] ? 1 : 0
			};
		}
		/// <summary>Moves to the next level of the world; false at the world's end.</summary>
		public bool nextLv()
		{
			if(Lv >= levels) return false;
			Lv++;
			return true;
		}
		/// <summary>Records the level played as complete, keeping its best stars; this opens the next level.</summary>
		public void finish(int star)
		{
			stars[nLevel - 1] = Math.Max(stars[nLevel - 1], star);
			save();
		}
	}
}

namespace Saber.Scenes
{
	/// <summary>Values that one scene leaves for the next, by the name of the scene that reads them.</summary>
	public class SceneManager
	{
		static SceneManager instance;
		Hashtable scene_params = new Hashtable();
		public static SceneManager GetInstance()
		{
			if(instance == null) instance = new SceneManager();
			return instance;
		}
		public void SetSceneParams(string scene, object value) { scene_params[scene] = value; }
		public object GetSceneParams(string scene) { return scene_params[scene]; }
	}
}

public class FileUtils
{
	static FileUtils instance;
	public static FileUtils getInstance()
	{
		if(instance == null) instance = new FileUtils();
		return instance;
	}
	public void WriteFile(string name, string text)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, name), text);
	}
	/// <summary>The file's text, or null when it was never written.</summary>
	public string ReadFile(string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}
}
