using System;
using System.Collections;
using UnityEngine;
using Jalrinor.UI;
using Saber.Info;
using Saber.Scenes;
using Saber.Constant;

public enum UIStatus { scene, level, shop, recharge, buy_scene, daily, playing }

/// <summary>
/// The main menu: screens holds one screen for each UIStatus before playing, and one is shown at a time.
/// </summary>
public class MainButton : UIButtonListenner
{
	public GameObject[] screens;
	public buy_scene buy_scene;
	MyEnvironment environment;

	public override void Awake()
	{
		environment = MyEnvironment.GetInstance();
		base.Awake();
	}
	/// <summary>Opens the screen that the "Main" parameter names; with none, the daily reward when it is due, else the world list.</summary>
	void Start()
	{
		object screen = SceneManager.GetInstance().GetSceneParams("Main");
		if(screen != null) {
			Change((UIStatus)Enum.Parse(typeof(UIStatus), (string)screen));
		} else {
			Change(environment.daily ? UIStatus.daily : UIStatus.scene);
		}
	}
	public void Change(UIStatus u)
	{
		if(u == UIStatus.playing) {
			if(environment.getHigh()) {
				Application.LoadLevel("Playing");
			} else {
				Hashtable _params = new Hashtable();
				_params.Add("Scene", "Playing_Low");
				SceneManager.GetInstance().SetSceneParams("Loading", _params);
				Application.LoadLevel("Loading");
			}
			return;
		}
		for(int i = 0; i < screens.Length; i++) {
			screens[i].SetActive(i == (int)u);
		}
	}
	public override bool ButtonClick(UIEvent button)
	{
		if(button.GetComponent<NGUISceneItem>()) {
			button.GetComponent<NGUISceneItem>().Click();
		} else if(button.GetComponent<NGUILevelItem>()) {
			button.GetComponent<NGUILevelItem>().Click();
		} else if(button.GetComponent<NGUICashItem>()) {
			button.GetComponent<NGUICashItem>().Click();
		} else if(button.name.Equals("back")) {
			Change(UIStatus.scene);
		} else {
			return false;
		}
		return true;
	}
}

/// <summary>The buy-world screen: tells the stars that a locked world needs.</summary>
public class buy_scene : MonoBehaviour
{
	public UILabel label;
	public void show(Scene s)
	{
		label.text = "Needs " + s.star_request + " stars";
	}
}

/// <summary>The level list.</summary>
public class Caocaocao : MonoBehaviour
{
	public static bool FUCKSHIT;
	public static Caocaocao Instance;
	void Awake()
	{
		Instance = this;
	}
	/// <summary>Shows the levels again; they are those of world num, the one chosen.</summary>
	public void ShowLevels(int num)
	{
		show(transform);
	}
	void show(Transform t)
	{
		for(int i = 0; i < t.GetChildCount(); i++)
			show(t.GetChild(i));
		if(t.GetComponent<NGUILevelItem>() != null)
			t.GetComponent<NGUILevelItem>().show();
	}
}

public class GameObjectUtils
{
	/// <summary>Sets g and all below it, the children first.</summary>
	public static void SetActiveRecursively(GameObject g, bool on)
	{
		for(int i = 0; i < g.transform.GetChildCount(); i++)
			SetActiveRecursively(g.transform.GetChild(i).gameObject, on);
		g.SetActive(on);
	}
}

/// <summary>The Loading scene's script: loads the scene that its "Scene" parameter names.</summary>
public class Loading : MonoBehaviour
{
	void Start()
	{
		Hashtable _params = (Hashtable)SceneManager.GetInstance().GetSceneParams("Loading");
		Application.LoadLevel((string)_params["Scene"]);
	}
}
