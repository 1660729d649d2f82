// Stand-in for Unity's UI (Canvas, Graphic, Image, RawImage, Text, RectTransformUtility) and immediate GUI
// (GUI.TextArea, GUISkin, GUIStyle): state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Canvas : Behaviour {
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public int sortingOrder;
	}

	public interface ICanvasRaycastFilter {
		bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera);
	}

	public static class RectTransformUtility {
		// on an overlay canvas (no camera) world positions are screen pixels
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world) => cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			var c = new Vector3[4];
			rect.GetWorldCorners(c);
			Vector2 a = WorldToScreenPoint(cam, c[0]), b = WorldToScreenPoint(cam, c[2]);
			return screenPoint.x >= Mathf.Min(a.x, b.x) && screenPoint.x <= Mathf.Max(a.x, b.x) && screenPoint.y >= Mathf.Min(a.y, b.y) && screenPoint.y <= Mathf.Max(a.y, b.y);
		}
	}

	public class GUIStyle { public string name = ""; }
	public class GUISkin : Object { public GUIStyle textArea = new GUIStyle { name = "textarea" }; }

	public static class GUI {
		// what OnGUI drew this frame, for the host to read
		public static readonly List<string> drawn = new List<string>();
		public static string TextArea(Rect position, string text, GUIStyle style) { drawn.Add(text); return text; }
		public static string TextArea(Rect position, string text) => TextArea(position, text, null);
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform => transform as RectTransform;
	}
	public class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic {
		public Sprite sprite, overrideSprite;
		public float fillAmount = 1;
	}
	public class RawImage : MaskableGraphic {
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
	}
	public class Button : Behaviour { }
}
