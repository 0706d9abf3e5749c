/*
 * Four NGUI list items (a coin pack, a daily reward day, a level button and a scene button) take
 * their index from the trailing characters of their GameObject name. Each one looks up the
 * matching record in the MyEnvironment singleton and binds its widgets by searching its own child
 * hierarchy for fixed object names. A has_init flag makes setup run once, so repeated OnEnable or
 * show calls reuse the bound references. Level and scene items also climb their parents to a
 * MainButton, whose Change call their Click handlers use to switch UI status.
 */
using UnityEngine;
using System.Collections;
using Saber.Info;
using Saber.Constant;

public class NGUICashItem : MonoBehaviour
{
	public int num;
	public UILabel cash;
	public UILabel dollar;
	private bool has_init = false;
	private MyEnvironment environment;
	private Coin c= null;
	/// <summary>
	/// Depth-first search that visits children before the node itself; if several descendants match
	/// a name, the last one visited is kept.
	/// </summary>
	private void find(Transform t)
	{
		for(int i=0;i<t.GetChildCount();i++)
			find(t.GetChild(i));
		if(t.name.Equals("cash"))
			cash = t.GetComponent<UILabel>();
		if(t.name.Equals("dollar"))
			dollar = t.GetComponent<UILabel>();

	}
	private void init()
	{
		if(has_init)
		{
			return;
		}
		has_init=true;
		// The index is the final name character read as one digit, e.g. "item3" gives 3; a name
		// ending in a non-digit makes int.Parse throw.
		num = int.Parse(name[name.Length - 1] + "");
		c = environment.getCoin(num);
		find(transform);
		if(cash!=null)
			cash.text = c.tips;
		if(dollar!=null)
			dollar.text = c.dollar;

	}
	public 	void Awake()
	{
		environment = MyEnvironment.GetInstance();
		init();
	}
	public void Click()
	{
		// Items are numbered from 1 but purchase takes a zero-based index, so item 1 requests
		// index 0.
		testAndroid.purchase(num-1);
	}
}
public class NGUIDailyRewardItem : MonoBehaviour
{
	public int num;
	public UILabel cash;
	public UILabel day;
	public GameObject unrecieve;
	public GameObject recieve;
	public GameObject all;
	private bool has_init = false;
	private MyEnvironment environment;
	private DateAward c= null;
	private void find(Transform t)
	{
		for(int i=0;i<t.GetChildCount();i++)
			find(t.GetChild(i));
		if(t.name.Equals("cash"))
			cash = t.GetComponent<UILabel>();
		// Contains, not Equals, so any descendant whose name includes "day" becomes the day label.
		if(t.name.Contains("day"))
			day = t.GetComponent<UILabel>();
		if(t.name.Equals("recieve"))
			recieve=t.gameObject;
		if(t.name.Equals("unrecieve"))
			unrecieve = t.gameObject;
		if(t.name.Equals("all"))
			all=t.gameObject;
	}
	private void init()
	{
		if(has_init)
		{
			return;
		}
		has_init=true;
		num = int.Parse(name[name.Length - 1] + "");
		c = environment.getDateAward(num);
		find(transform);
		if(cash!=null)
			cash.text = "X  " + c.cash;
		if(day!=null)
			day.text = "Day " + num;
	}
	private void get()
	{
		recieve.SetActive(true);
		recieve.GetComponent<TweenAlpha>().ResetToBeginning();
		recieve.GetComponent<TweenAlpha>().enabled=true;
	}
	/// <summary>
	/// Waits one frame, plays the receive fade, then grants the award after waitTime seconds.
	/// </summary>
	IEnumerator WaitAndPrint(float waitTime)
	{
		yield return 0;
		get();
		yield return new WaitForSeconds(waitTime);
		environment.getAward(c);

	}
	void OnDisable()
	{
		// Disabling the item within the wait cancels the pending getAward call.
		this.StopAllCoroutines();
	}
	void OnEnable()
	{
		// Re-activates the whole item first so each enable starts from a full state before parts
		// are hidden.
		GameObjectUtils.SetActiveRecursively(all,true);
		recieve.GetComponent<TweenAlpha>().enabled=false;
		// Days up to environment.dd show the received mark without animation, and later days show
		// the unreceived mark.
		if(environment.dd>=this.num)
		{
			recieve.SetActive(true);
			recieve.GetComponent<TweenAlpha>().enabled=false;
		}
		else
		{
			unrecieve.SetActive(true);
			recieve.SetActive(false);
		}
		// With dd=3 and daily set, days 1–2 show as received, day 3 hides its mark and then fades
		// it in before awarding, and days 4 onward show as unreceived.
		if(environment.daily==true&&environment.dd==this.num)
		{
			recieve.SetActive(false);
			StartCoroutine(WaitAndPrint(0.5f));

		}
	}
	public 	void Awake()
	{
		environment = MyEnvironment.GetInstance();
		init();
	}

}
public class NGUILevelItem : MonoBehaviour
{
	public int num;
	public GameObject dark_star_group;
	public GameObject lock_page;
	public GameObject star_group;
	public UILabel id;
	public UISprite icon;
	public GameObject[] stars;
	private bool has_init = false;
	private int p;
	private MainButton main;
	private MyEnvironment environment;
	private Level l= null;
	/// <summary>
	/// Climbs through parent transforms until one carries a MainButton.
	/// </summary>
	private void findMain(Transform t)
	{
		if(t.GetComponent<MainButton>()!=null)
		{
			main=t.GetComponent<MainButton>();
			return;
		}
		findMain(t.parent);

	}
	private void find(Transform t)
	{
		for(int i=0;i<t.GetChildCount();i++)
			find(t.GetChild(i));
		if(t.name.Equals("dark_star_group"))
			dark_star_group = t.gameObject;
		if(t.name.Equals("lock"))
			lock_page = t.gameObject;
		if(t.name.Equals("star_group"))
			star_group = t.gameObject;
		if(t.name.Equals("num"))
			id = t.GetComponent<UILabel>();
		if(t.name.Equals("icon"))
			icon = t.GetComponent<UISprite>();
		// The last name digit picks the slot, e.g. "star_03" fills stars[2].
		if(t.name.Contains("star_0"))
			stars[int.Parse( t.name.Substring(t.name.Length-1,1) ) -1]=t.gameObject;
	}

	private void init()
	{
		if(has_init)
		{
			return;
		}
		environment=MyEnvironment.GetInstance();
		// The array must exist before find fills it.
		stars = new GameObject[3];

		findMain(transform);
		find(transform);
		has_init=true;
		// The level number comes from the last two name characters, e.g. "level07" gives 7.
		num = int.Parse(name.Substring(name.Length - 2));
		// Points a new UIDragCamera at the draggable camera under the great-grandparent, so
		// dragging a level button scrolls the list.
		this.gameObject.AddComponent<UIDragCamera>().draggableCamera=this.transform.parent.parent.parent.GetComponentInChildren<UIDraggableCamera>();
		id.text = num + "";
		GetComponent<UIButton>().tweenTarget = icon.gameObject;
	}

	public void OnEnable()
	{
		show();
	}
	public void Click()
	{
		// Only levels with have==1 start play.
		if(l.have==1)
		{
			environment.Lv=num;
			main.Change(UIStatus.playing);
			FileUtils.getInstance().WriteFile("diyici","1");
		}
	}
	/// <summary>
	/// Re-reads the level record on every call, and OnEnable calls it, so the display tracks
	/// current progress.
	/// </summary>
	public void show()
	{
		init();
		l = environment.getLevel(num);
		// Bonus levels pick their icon by completion and hide both star groups.
		if(l.bonus==1)
		{
			if(l.complete==1)
			{
				icon.spriteName = "jiangli02";
			}
			else{
				icon.spriteName = "jiangli01";
			}
			GameObjectUtils.SetActiveRecursively(dark_star_group,false);
			GameObjectUtils.SetActiveRecursively(star_group,false);
		}
		else
		{
			icon.spriteName = "xiaoguanqia01";
			GameObjectUtils.SetActiveRecursively(dark_star_group,true);
			star_group.SetActive(true);
			// With star=2, stars[0] and stars[1] are shown and stars[2] is hidden.
			for(int ii=0;ii<l.star;ii++)
			{
				stars[ii].SetActive(true);
			}
			for(int ii=l.star;ii<3;ii++)
			{
				stars[ii].SetActive(false);
			}
		}
		icon.gameObject.SetActive(true);

		if(l.have==1)
		{
			id.gameObject.SetActive(true);
			lock_page.SetActive(false);
			GetComponent<UIButton>().enabled=true;
		}
		else
		{
			lock_page.SetActive(true);
			id.gameObject.SetActive(false);
			GetComponent<UIButton>().enabled=false;
		}
	}
}
public class NGUISceneItem : MonoBehaviour
{
	public int num;
	public GameObject all_page;
	public GameObject lock_page;
	public GameObject unlock_page;
	public UILabel star_num;
	public UILabel unlock_num;
	public UITexture icon;
	private bool has_init = false;
	private int p;
	private MainButton main;
	private MyEnvironment environment;
	private Scene s;
	private void findMain(Transform t)
	{
		if(t.GetComponent<MainButton>()!=null)
		{
			main=t.GetComponent<MainButton>();
			return;
		}
		findMain(t.parent);
		
	}
	private void find(Transform t)
	{
		for(int i=0;i<t.GetChildCount();i++)
			find(t.GetChild(i));
		if(t.name.Equals("all_page"))
			all_page = t.gameObject;
		if(t.name.Equals("lock_page"))
			lock_page = t.gameObject;
		if(t.name.Equals("unlock_page"))
			unlock_page = t.gameObject;
		if(t.name.Equals("star_num"))
			star_num = t.GetComponent<UILabel>();
		if(t.name.Equals("unlock_num"))
			unlock_num = t.GetComponent<UILabel>();
		if(t.name.Equals("icon"))
			icon = t.GetComponent<UITexture>();

	}
	private void init()
	{
		if(has_init)
			return;
		environment=MyEnvironment.GetInstance();
		
		findMain(transform);
		find(transform);
		has_init=true;
		num = int.Parse(name.Substring(name.Length - 1,1));
		s= environment.getScene(num);

	}

	public void OnEnable()
	{
		show();
	}
	public void Click()
	{
		// Choosing a different scene resets Lv to 1, while clicking the current scene keeps the
		// chosen level.
		if(environment.Scene!=num)
		{
			environment.Lv=1;
			environment.Scene=num;
		}
		if(s.have==1)
		{
			main.Change(UIStatus.level);
			Caocaocao.Instance.ShowLevels(num);
		}
		else
		{
			// The buy panel receives the scene record before it is shown.
			main.buy_scene.show(s);	
			main.Change(UIStatus.buy_scene);
		}
	}
	public void show()
	{
		init();
		this.gameObject.SetActive(true);
		GameObjectUtils.SetActiveRecursively(all_page,true);
		if(s.have==1)
		{
			GameObjectUtils.SetActiveRecursively(unlock_page,true);
			lock_page.SetActive(false);
			// The scene's star total is shown against a fixed 90.
			star_num.text=s.star+"/"+90;
			icon.color=Color.white;
		}
		else
		{
			GameObjectUtils.SetActiveRecursively(lock_page,true);
			unlock_page.SetActive(false);
			// Locked scenes tint the icon to 60% grey and show the stars required.
			icon.color=new Color(0.6f,0.6f,0.6f);
			unlock_num.text=s.star_request+" to Unlock";
		}
	}
}
