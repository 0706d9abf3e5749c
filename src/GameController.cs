using System;
using System.Collections;
using UnityEngine;
using Saber.Info;
using Saber.Constant;

/// <summary>tips is the intro state, which PlayingButton reads as none.</summary>
public enum GameUistatus { none, buy_gun, guide, rate, playing, failed, pause, purchase, succeed, buy_booster, tips = none }
public enum GameStatus { wait, guide, fly }
public enum GameMode { normal, bonus }

public class Task
{
	/// <summary>Raised with the points of each hit.</summary>
	public Action<int> onshoot;
}

public class Aim
{
	public AimPoint point = new AimPoint();
	/// <summary>Starts aiming at the centre of the screen.</summary>
	public void kaishi()
	{
		point.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
	}
}

public class AimPoint
{
	public Vector2 position;
	/// <summary>The aim point as an anchor's offset from the screen centre, in screen sizes.</summary>
	public Vector2 zhuan()
	{
		return new Vector2(position.x / Screen.width - 0.5f, position.y / Screen.height - 0.5f);
	}
}

/// <summary>
/// The Playing scene's game. A shot is taken only while playing and waiting: the bullet flies a
/// moment, then costs one bullet (none in bonus) and adds its points. Reaching task_b[0] wins and
/// running out of bullets loses; a bonus level has unlimited bullets and ends won when time is up.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;
	static bool rated;
	public PlayingButton ui;
	public Level l, level;
	public bool freshman, magic;
	public GameMode game_mode;
	public GameStatus game_status;
	public Behaviour paobaji, yidongbaji;
	public Transform show_target;
	public Aim aim = new Aim();
	public Task task = new Task();
	public int bullets = 5;
	public float time_limit = 30, fly_time = 0.5f;
	int score, left;
	float time;
	MyEnvironment environment;

	/// <summary>The guide level is played in freshman mode.</summary>
	void Awake()
	{
		instance = this;
		environment = MyEnvironment.GetInstance();
		l = level = environment.getLevel(environment.Lv);
		if(l != null) {
			freshman = l.guide;
			game_mode = l.bonus == 1 ? GameMode.bonus : GameMode.normal;
		}
	}
	void Start()
	{
		if(l != null)
			refresh();
	}
	public void ChangeStatus(GameStatus s)
	{
		game_status = s;
	}
	public void pause()
	{
		Time.timeScale = 0;
	}
	public void GoOn()
	{
		Time.timeScale = 1;
	}
	/// <summary>Leaving the level while paused must not freeze the next scene.</summary>
	void OnDestroy()
	{
		GoOn();
	}
	public void MagicBullet()
	{
		magic = true;
	}
	/// <summary>Restarts the level.</summary>
	public void refresh()
	{
		score = 0;
		left = bullets;
		time = time_limit;
		magic = false;
		game_status = GameStatus.wait;
		ui.changeScore(score);
		ui.zidan(left);
		if(game_mode == GameMode.bonus)
			ui.setTime(time, time_limit);
	}
	/// <summary>The engine's physics reports a shot that hit the given points; 0 is a miss.</summary>
	void hit(int points)
	{
		if(ui.now == GameUistatus.playing && game_status == GameStatus.wait)
			StartCoroutine(fly(points));
	}
	IEnumerator fly(int points)
	{
		game_status = GameStatus.fly;
		yield return new WaitForSeconds(fly_time);
		game_status = GameStatus.wait;
		if(game_mode != GameMode.bonus)
			left--;
		score += points;
		if(points > 0 && task.onshoot != null)
			task.onshoot(points);
		ui.changeScore(score);
		ui.zidan(left);
		if(game_mode == GameMode.bonus)
			yield break;
		if(score >= level.task_b[0]) {
			win();
		} else if(left == 0) {
			ui.Change(GameUistatus.failed);
		}
	}
	void Update()
	{
		if(game_mode != GameMode.bonus || ui.now != GameUistatus.playing)
			return;
		time = Math.Max(time - Time.deltaTime, 0);
		ui.setTime(time, time_limit);
		if(time == 0)
			win();
	}
	/// <summary>Records the stars that the score reaches, asks once for a rating, then shows succeed.</summary>
	void win()
	{
		int star = 0;
		foreach(int b in level.task_b) {
			if(score >= b)
				star++;
		}
		environment.finish(star);
		if(rated) {
			ui.Change(GameUistatus.succeed);
		} else {
			rated = true;
			ui.Change(GameUistatus.rate);
		}
	}
}

/// <summary>The time panel of a bonus level.</summary>
public class NGUITime : MonoBehaviour
{
	public UILabel label;
	/// <summary>Shows the seconds left, t of z.</summary>
	public void setTime(float t, float z)
	{
		label.text = Math.Ceiling(t) + "/" + z + "s";
	}
}

/// <summary>
/// While enabled, shows its label for a moment; then a copy named "caocaocao" is destroyed and the
/// reused label is hidden again.
/// </summary>
public class dispear : MonoBehaviour
{
	public float time = 1;
	void OnEnable()
	{
		GetComponent<UILabel>().enabled = true;
		StartCoroutine(hide());
	}
	IEnumerator hide()
	{
		yield return new WaitForSeconds(time);
		if(name == "caocaocao") {
			Destroy(gameObject);
		} else {
			GetComponent<UILabel>().enabled = false;
			enabled = false;
		}
	}
}

public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;
	public AudioClip fail_clip, win_clip, click_clip;
	void Awake()
	{
		Instance = this;
	}
	public void Fail()
	{
		GetComponent<AudioSource>().PlayOneShot(fail_clip);
	}
	public void Win()
	{
		GetComponent<AudioSource>().PlayOneShot(win_clip);
	}
	public void click()
	{
		GetComponent<AudioSource>().PlayOneShot(click_clip);
	}
}
