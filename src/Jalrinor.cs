using UnityEngine;

namespace Jalrinor.UI
{
	/// <summary>A script that takes the clicks of the buttons below it.</summary>
	public abstract class UIButtonListenner : MonoBehaviour
	{
		public virtual void Awake()
		{
		}
		/// <summary>Returns true when the click was handled.</summary>
		public abstract bool ButtonClick(UIEvent button);
	}

	/// <summary>Sits on each button and hands NGUI's click to the nearest listener above it.</summary>
	public class UIEvent : MonoBehaviour
	{
		void OnClick()
		{
			for(Transform t = transform; t != null; t = t.parent) {
				if(t.GetComponent<UIButtonListenner>() != null) {
					t.GetComponent<UIButtonListenner>().ButtonClick(this);
					return;
				}
			}
		}
	}
}

namespace Jalrinor.Cs
{
	/// <summary>Marks an object whose children keep their own active state when PlayingButton shows a panel.</summary>
	public class NotShow : MonoBehaviour
	{
	}
}
