// Stand-in for NGUI (not rebuilt): the widgets and tweens that the game's scripts touch.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
}

public class UITexture : MonoBehaviour
{
	public Color color = Color.white;
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
}

/// <summary>Fades its value from 0 to 1 over duration while enabled, then disables itself.</summary>
public class TweenAlpha : MonoBehaviour
{
	public float value, duration = 0.5f;
	public void ResetToBeginning() { value = 0; }
	void Update()
	{
		value += Time.deltaTime / duration;
		if(value >= 1) {
			value = 1;
			enabled = false;
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

public class UIDraggableCamera : MonoBehaviour
{
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
