// The editor's part for the level map tool: napsmap runs in edit mode, where the editor paints it.
using UnityEngine;

/// <summary>
/// Paints a napsmap: button 0 on the tile-set picker takes the tile under the pointer as the brush,
/// button 0 on the map pastes the brush into that cell of the current layer. The map is saved for
/// undo before each paste, so napsmap.undo takes the paste back.
/// </summary>
public class map_editor : MonoBehaviour {
	public napsmap map;
	public napsmap picker;
	public int layer = 0;

	input input_class;
	ushort brush = 1;
	bool was_down;

	void Start () {
		input_class = gameObject.GetComponent<input>();
	}

	void Update () {
		bool down = input_class.get_click(0);
		if (down && !was_down) {
			Vector2 p = input_class.get_click_pos();
			Vector3 v = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			int x, y;
			if (picker && cell_at(picker, v, out x, out y)) {
				ushort t = picker.get_tile_at(x, y, 0);
				if (t != 0) brush = t;
				Debug.Log("brush " + brush);
			} else if (cell_at(map, v, out x, out y)) {
				map.save_undo();
				map.paste(1, 1, x, y, new ushort[] { brush }, layer, false);
				Debug.Log("paste " + brush + " at " + x + "," + y + " layer " + layer);
			}
		}
		was_down = down;
	}

	public void set_layer(int l) {
		layer = l;
	}

	// The cell under a world point, as GenerateTilemap lays the quads out: centred on x, row 0 at
	// the top, one tile above half the map height.
	bool cell_at(napsmap m, Vector3 v, out int x, out int y) {
		Vector3 q = m.transform.InverseTransformPoint(v);
		float top = m.tileHeight * (m.tilemapHeight - 2) / 2.0f + m.tileHeight;
		x = Mathf.FloorToInt((q.x + m.tileWidth * m.tilemapWidth / 2.0f) / m.tileWidth);
		y = Mathf.FloorToInt((top - q.y) / m.tileHeight);
		return x >= 0 && x < m.tilemapWidth && y >= 0 && y < m.tilemapHeight;
	}
}
