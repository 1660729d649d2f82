/*
 * Names the possible actions as enum values, starting with none and idle.
 */
using UnityEngine;

enum Actions {
	none,
	idle,
	hand_L,
	hand_R,
	foot_L,
	foot_R,
	head,
	papillon,
	belly,
	guitar
} // Actions
