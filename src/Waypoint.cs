using UnityEngine;

/// <summary>
/// Must exist outside of Character class to be usable in other classes
/// </summary>
public struct Waypoint {

	public GameTile tile {get; internal set;}
	public MoveDirection direction {get; internal set;}
	public Vector3 position {get; internal set;}
	
	/// <summary>
	/// Setters are internal, so only this assembly can change a waypoint's fields.
	/// </summary>
	public Waypoint(GameTile tile, MoveDirection direction, Vector3 position) {
		this.tile = tile;
		this.direction = direction;
		this.position = position;
	}
}
