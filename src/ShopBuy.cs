/*
 * Reacts to environment.onbuyCash by showing "+num": on high-end devices a fresh copy of the label
 * is spawned under this object with its dispear enabled, otherwise the single existing label and
 * icon are reused. The handler is attached in Awake and detached in OnDestroy.
 */
using UnityEngine;
using Saber.Constant;

public class ShopBuy : MonoBehaviour {

	public UILabel text;
	public UISprite icon;
	MyEnvironment environment;
	void Awake () {
		environment = MyEnvironment.GetInstance();
		environment.onbuyCash += buyCash;
	}
	void buyCash(int num) {
		if(environment.getHigh()) {

			GameObject g = Instantiate(text.gameObject) as GameObject;
			g.transform.parent = transform;
			// The copy's scale is set back to 1 after reparenting.
			g.transform.localScale = new Vector3(1, 1, 1);
			g.GetComponent<UILabel>().text = "+" + num;
			g.GetComponent<dispear>().enabled = true;
			g.name = "caocaocao";
		} else {

			icon.spriteName = "qian01";
			text.text = "+" + num;
			text.GetComponent<dispear>().enabled = true;
		}
	}
	void OnDisable() {
	}
	void OnDestroy() {
		environment.onbuyCash -= buyCash;
	}
}
