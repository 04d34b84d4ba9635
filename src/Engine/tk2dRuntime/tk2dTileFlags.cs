/*
 * Bit flags for flipping a tile: FlipX uses bit 24 and FlipY uses bit 25, and the two may be
 * combined.
 */
using UnityEngine;
using System;

[System.Flags]
public enum tk2dTileFlags : int 
{
	None		= 0,
	FlipX = 1 << 24,
	FlipY = 1 << 25,
}
