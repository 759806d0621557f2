// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems). Plain data, not Unity's code; nothing is drawn.
namespace UnityEngine.Events {
	public delegate void UnityAction ();

	public class UnityEvent {
		UnityAction calls;

		public void AddListener (UnityAction call) { calls += call; }

		public void Invoke () { if (calls != null) calls (); }
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01 (value); } }
	}

	public class RawImage : Graphic { }

	public class Button : MonoBehaviour {
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour { }

	public class PointerEventData {
		public Vector2 delta;

		/// <summary>
		/// The event system argument is ignored here, while Unity's event data keeps it.
		/// </summary>
		public PointerEventData (EventSystem eventSystem) { }
	}

	public interface IDragHandler { void OnDrag (PointerEventData eventData); }

	public interface IPointerDownHandler { void OnPointerDown (PointerEventData eventData); }

	public interface IPointerUpHandler { void OnPointerUp (PointerEventData eventData); }
}
