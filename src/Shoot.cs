/*
 * Shows a floating "+num" label each time the controller's task raises onshoot: the template's
 * text is set, a copy is made under this object, anchored at the offset from aim.point.zhuan(),
 * and its dispear component enabled. The handler is attached in Start and detached in OnDestroy.
 */
using UnityEngine;

public class Shoot : MonoBehaviour
{

    public UILabel text;
	dispear d ;
	GameController game;
	void Start () {
		game = GameController.instance;
		d = text.GetComponent<dispear>();
		game.task.onshoot+=shoot;
	}
	void shoot(int num){
		// The template's text is set before cloning so the copy carries it.
		text.text = "+"+num;
		GameObject g = Instantiate(d.gameObject) as GameObject;
		g.transform.parent = transform;
		g.GetComponent<UIAnchor>().relativeOffset = game.aim.point.zhuan();
		g.GetComponent<dispear>().enabled = true;
		g.name = "caocaocao";
	}
    void OnDisable()
    {
    }
    void OnDestroy()
    {
        game.task.onshoot -= shoot;
    }
}
