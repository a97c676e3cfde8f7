/*
 * A tile the player can drag onto other move-floor tiles. Init gives the DraggableObject three
 * callbacks: whether dragging is allowed now, which grid tile is closest, and what to do after a
 * drop. It also spawns a base object under the current parent. After a drop, OnChangedPosition
 * moves the content record from the old Tile to the new parent Tile and rebuilds it. charsOnTile
 * is raised by Character and lowered by trigger exits, and dragging is blocked while it is above
 * zero.
 */
using UnityEngine;

public class DragTile : GameTile
{
	public GameObject moveBase;
	private Transform myTransform;
	private Material material;
	private int charsOnTile;
	
	public override void Init ()
	{
		myTransform = transform;

		tileType = TileType.Draggable;
		
		DraggableObject dragObject = GetComponent<DraggableObject>();
		dragObject.Init(CanBeDragged, FindClosestTile, OnChangedPosition);
	
		GenerateBase();
	}
	
	void GenerateBase ()
	{
		GameObject generatedBase = Instantiate(moveBase, myTransform.position, Quaternion.identity);
		generatedBase.transform.parent = myTransform.parent;
		// The base sits at local z -0.5 under the original parent, and it stays there when the
		// tile itself is reparented by a drag.
		generatedBase.transform.localPosition = new Vector3(0, 0, -0.5f);
		generatedBase.transform.localScale = Vector3.one;
		generatedBase.transform.localRotation = Quaternion.Euler(0, 0, 0);
	}
	
	void OnChangedPosition ()
	{
		Tile parentTile = GetComponentInParent<Tile>();
		
		// Dropping the tile back on its own Tile leaves the content as it is and only rebuilds it.
		if (parentTile != tile)
		{
			parentTile.content = tile.content;
			tile.content = null;
			tile = parentTile;
		}
		
		tile.RebuildContent();

		GameplayAudio.PlayTilePlaced();
	}
	
	Transform FindClosestTile ()
	{
		Vector3 myPosition = myTransform.position;
		
		Tile closestTile = null;
		float smallestDist = 0;
		
		// No need to check grid bounds as we changed allowed drop positions based on grid bounds.
		foreach(Tile t in tile.grid.tiles)
		{
			MoveFloorBase moveFloor = t.GetComponentInChildren<MoveFloorBase>();
			if(moveFloor == null) continue;

			DragTile dragTile = t.GetComponentInChildren<DragTile>();
			if((dragTile != null) && (t != tile)) continue;

			float dist = Vector3.Distance(myPosition,
			                              t.transform.position);
			
			if (closestTile == null || dist < smallestDist)
			{
				closestTile = t;
				smallestDist = dist;
			}
		}
		
		return (closestTile != null)? closestTile.transform : null;
	}
	
	bool CanBeDragged ()
	{
		if (!GameManager.isGameActive)
			return false;
		
		if (charsOnTile > 0)
			return false;
		
		return true;
	}

	/// <summary>
	/// Every trigger exit lowers the count, whatever the collider is.
	/// </summary>
	void OnTriggerExit(Collider other){
		charsOnTile --;
	}

	public void AddCharacterToTile(){
		charsOnTile ++;
	}
}
