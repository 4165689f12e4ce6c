// Stands in for the Unity engine: the UI components as plain state that reads back what was set.
// Nothing is drawn and no events are sent: a press is the handler call the prefab would make.

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class PointerEventData { }

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		Color _color = new Color(1f, 1f, 1f, 1f);

		public virtual Color color { get { return _color; } set { _color = value; } }

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer cr = GetComponent<CanvasRenderer>();
				return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		// No tween: the target alpha is set on the renderer at once.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string _text = "";

		public virtual string text { get { return _text; } set { _text = value; } }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		float _value;

		public virtual float value { get { return _value; } set { _value = value; } }
	}

	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition { get; set; }
	}
}
