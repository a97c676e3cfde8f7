/*
 * A GameTile that only carries renderers and a colour, yellow by default.
 */
using UnityEngine;

public class ColourCodedTile : GameTile {

	public Renderer[] matsToColourCode;
	public Color colour = Color.yellow;
}
