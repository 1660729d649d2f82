// Stand-in for Unity's UI (Canvas, Graphic, Image, RawImage, Text, RectTransformUtility) and immediate GUI
// (GUI.TextArea, GUISkin, GUIStyle): state only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Canvas : Behaviour {
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
	}

	public interface ICanvasRaycastFilter {
		bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera);
	}

	public static class RectTransformUtility {
		// on an overlay canvas (no camera) world positions are screen pixels
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world) => cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			var c = new Vector3[4];
			rect.GetWorldCorners(c);
			Vector2 a = WorldToScreenPoint(cam, c[0]), b = WorldToScreenPoint(cam, c[2]);
			return screenPoint.x >= Math.Min(a.x, b.x) && screenPoint.x <= Math.Max(a.x, b.x) && screenPoint.y >= Math.Min(a.y, b.y) && screenPoint.y <= Math.Max(a.y, b.y);
		}
	}

	public class GUIStyle { }
	public class GUISkin : Object { public GUIStyle textArea = new GUIStyle(); }

	public static class GUI {
		// what OnGUI drew this frame, for the host to read
		public static readonly List<string> drawn = new List<string>();
		public static string TextArea(Rect position, string text, GUIStyle style) { drawn.Add(text + FormattableString.Invariant($" at {position.x},{position.y} size {position.width}x{position.height}")); return text; }
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
		public Material material;
	}
	public class Image : Graphic {
		public Sprite sprite, overrideSprite;
	}
	public class RawImage : Graphic {
		public Texture texture;
	}
	public class Text : Graphic {
		public string text = "";
	}
}
