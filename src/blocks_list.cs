using UnityEngine;

/// <summary>
/// The runner's prefab tables, on blocks_prefab. environment holds pairs (left and right side of a
/// piece), ground the ground pieces; the blocks_ arrays are the tiles of get_tile_prefab, indexed by
/// height. While the run is under easy_meters, patterns are picked from easy_patterns (numbers from 1).
/// </summary>
public class blocks_list : MonoBehaviour {
	public Transform[] environment;
	public Transform[] ground;

	public Transform[] blocks_dash_short;
	public Transform[] blocks_half;
	public Transform[] blocks_dash_tall;
	public Transform[] blocks_tall;
	public Transform[] blocks_ramp;
	public Transform[] blocks_tunnel;
	public Transform[] blocks_falling;
	public Transform[] blocks_vehicle;
	public Transform[] blocks_car_a;
	public Transform[] blocks_car_b;
	public Transform[] blocks_up;
	public Transform[] blocks_tutorial;

	public float easy_meters;
	public int[] easy_patterns;
}
