/*
 * Placement flags: vertical bits 1, 2, 4 and horizontal bits 8, 16, 32 combine one of each, e.g.
 * Top|Left is 9; Centers is 18.
 */
using System;

namespace Alvovio.Diag.Document
{
	[Flags]
	public enum Alignment
	{
		None             = 0,
		Top              = 1,
		CenterVertical   = 2,
		Bottom           = 4,
		Left             = 8,
		CenterHorizontal = 16,
		Right            = 32,
		Centers          = CenterVertical | CenterHorizontal,

		// Other names callers use.
		VerticalTop = Top, VerticalMiddle = CenterVertical, VerticalBottom = Bottom,
		HorizontalLeft = Left, HorizontalCenter = CenterHorizontal, HorizontalRight = Right,
	}
}
