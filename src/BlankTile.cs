/*
 * Holds up to four wall objects around a blank tile, one per side, and places each one inside the
 * matching WallSlotTransform child. SetWallSlot and RemoveWallSlot both go through
 * SetGameObjectToWallSlot, which destroys whatever is already stored for that side before storing
 * the new object and reparenting it with SetWallTransform. MoveWall only raises or lowers the wall
 * already stored for a side. The four side fields are the shared state, and
 * GetGameObjectFromWallSlot maps a WallSlot to one of them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BlankTile : GameTile
{
    // Prefabs.
    public GameObject wallPrefab;

    // Slots for walls.
    public GameObject topWallSlot;
    public GameObject bottomWallSlot;
    public GameObject leftWallSlot;
    public GameObject rightWallSlot;

    /// <summary>
    /// Filled by Init from the children. SetWallTransform looks up a slot's container here, so Init
    /// has to have run first; SetWallTransform calls it itself.
    /// </summary>
    private List<WallSlotTransform> wallSlotTransforms;

	public override void Init ()
	{
        tileType = TileType.Blank;
        wallSlotTransforms = GetComponentsInChildren<WallSlotTransform>().ToList();

		if (tile == null)
                tile = GetComponentInParent<Tile>();

        // Containers are shrunk to 70 percent, and walls placed inside keep a local scale of one,
        // so they show at 0.7 of their own size.
        wallSlotTransforms.ForEach(wall => wall.transform.localScale = Vector3.one * 0.7f);
    }

	public void SetWallSlot (GameObject wallGo, WallSlot slot, WallType wallType, bool isUp)
	{
        var wall = wallGo.GetComponent<Wall>();
        wall.wallType = wallType;
        SetGameObjectToWallSlot(wallGo, slot);

		if (isUp) 
            wall.MoveUp ();
		else 
            wall.MoveDown ();

        wall.isUp = isUp;
    }

	public void RemoveWallSlot (WallSlot slot){
		GameObject existingWall = GetGameObjectFromWallSlot(slot);
		if(existingWall != null){
			// DestroyImmediate removes the object at once. Unity's null check then treats the
			// stored reference as null, so the call below clears the field without destroying
			// anything a second time.
			DestroyImmediate(existingWall); // Editor-only method.

            SetGameObjectToWallSlot(null, slot);
		}
	}

	public void MoveWall(WallSlot slot, bool up)
	{
		GameObject wallGo = GetGameObjectFromWallSlot (slot);
		
		if (wallGo == null)
		{
			Debug.LogError ("[Level Design] A wall does not exist in the selected slot.");
			return;
		}
		
		Wall wall = wallGo.GetComponent<Wall> ();
		
		if (up)
			wall.MoveUp ();
		else
			wall.MoveDown ();
	}

	GameObject GetGameObjectFromWallSlot (WallSlot slot)
	{
		// Up is the default, so any slot value other than Down, Left or Right returns the top
		// wall.
		GameObject result = topWallSlot;
		switch(slot)
		{
		case WallSlot.Down:
			result = bottomWallSlot;
			break;
		case WallSlot.Left:
			result = leftWallSlot;
			break;
		case WallSlot.Right:
			result = rightWallSlot;
			break;
		}
		return result;
	}

	void SetGameObjectToWallSlot (GameObject wallGo, WallSlot slot)
	{
		// Replacing a side always destroys the object that was there before, so callers must not
		// keep using it.
		GameObject existingWall = GetGameObjectFromWallSlot(slot);
		if(existingWall != null){
			DestroyImmediate(existingWall);
		}

		switch(slot)
		{
		case WallSlot.Up:
			topWallSlot = wallGo;
			break;
		case WallSlot.Down:
			bottomWallSlot = wallGo;
			break;
		case WallSlot.Left:
			leftWallSlot = wallGo;
			break;
		case WallSlot.Right:
			rightWallSlot = wallGo;
			break;
		}
		
		// Passing null, as RemoveWallSlot does, only clears the field.
		if (wallGo != null)
		{
            SetWallTransform(wallGo, slot); // Figuring out where in the WallSlotTransform order we need this to be.
        }
    }

    void SetWallTransform(GameObject wall, WallSlot slot)
    {
        // Rerunning Init refreshes the container list, and it also reapplies tileType, the parent
        // lookup and the 0.7 container scale.
        Init();
        // Takes the first container whose slot matches the requested side.
        var container = wallSlotTransforms.Find(wallContainer => wallContainer.slot == slot);
        wall.transform.SetParent(container.transform);
        wall.transform.localPosition = Vector3.zero;
        wall.transform.localEulerAngles = Vector3.zero;
        wall.transform.localScale = Vector3.one;
    }
}
