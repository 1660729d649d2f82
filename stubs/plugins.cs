// Stand-ins for the outside plug-ins the scripts call: Vuforia's camera device (prints the focus mode;
// marker detection is the tracker's part, the host sends its messages), MiniJSON (handing on to System.Text.Json),
// the analytics service (prints each hit, sends nothing), the head-look plug-in (keeps its target), and the
// TextMesh Pro and localization namespaces that the scripts import and don't use.
using System.Collections;
using System.Text.Json;

namespace Vuforia {
	public class CameraDevice {
		public enum FocusMode { FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }
		public static CameraDevice Instance { get; } = new CameraDevice();
		public bool SetFocusMode(FocusMode mode) {
			UnityEngine.Host.print("[focus] " + mode);
			return true;
		}
	}
}

// a namespace exists only with a type in it
namespace TMPro { public static class namespace_marker { } }
namespace SmartLocalization { public static class namespace_marker { } }

public static class MiniJSON {
	// arrays -> ArrayList, objects -> Hashtable, numbers -> double; null for text that isn't JSON
	public static object jsonDecode(string json) {
		try { using (JsonDocument d = JsonDocument.Parse(json)) return convert(d.RootElement); }
		catch (JsonException) { return null; }
	}
	static object convert(JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.Array: { var a = new ArrayList(); foreach (JsonElement x in e.EnumerateArray()) a.Add(convert(x)); return a; }
		case JsonValueKind.Object: { var h = new Hashtable(); foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = convert(p.Value); return h; }
		case JsonValueKind.Number: return e.GetDouble();
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}
}

public static class GoogleAnalytics {
	public class tracker {
		public void SendEventHit(string category, string action, string label, int value) =>
			UnityEngine.Host.print("[analytics] event " + category + " / " + action + " / " + label + " / " + value);
	}
	public static tracker Client { get; } = new tracker();
	public static void StartTracking() => UnityEngine.Host.print("[analytics] start tracking");
}

public class HeadLookController : UnityEngine.MonoBehaviour {
	public UnityEngine.Vector3 target;
}
