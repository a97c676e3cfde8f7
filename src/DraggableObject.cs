/*
 * Handles mouse dragging of a tile object. On press it asks the CanBeDragged callback, turns off
 * its own colliders and raises the object. While dragging, it follows a raycast onto layer 9,
 * clamped to the grid bounds, and shows a half-transparent ghost at the slot returned by
 * DeterminePosition. On release it drops into that slot or snaps back. Init must set the callbacks
 * before the first drag, because DeterminePosition is called without a null check, and Start must
 * have built the ghost and cached the material.
 */
using UnityEngine;
using System.Collections.Generic;

public class DraggableObject : MonoBehaviour
{
	public float dragSpeed = 1f;
	public float zOffsetOnDrag = 0f;
	public GameObject ghostTarget;
	
	private GameTile myTile;
	private Transform myTransform;
	private Color originalColor;
	private Material material;
	private bool canDrag;
	private GameObject ghost;
	private Vector3 dragStartPosition;
	private bool pastDragMinThreshold;
	
	public delegate bool CanDragHandler ();
	public CanDragHandler CanBeDragged;
	
	public delegate Transform DeterminePositionHandler ();
	public DeterminePositionHandler DeterminePosition;
	
	public delegate void ChangedPositionHandler ();
	public ChangedPositionHandler OnChangedPosition;

    float startingZ;
	
	/// <summary>
	/// Carried between SmoothDamp calls so the smoothing stays continuous from frame to frame.
	/// </summary>
	private Vector3 velocity; // ref
	private Collider[] myColliders;
	
	void Start ()
	{
		myTransform = transform;
        // The ghost is placed at this local z under the drop slot, which combines this object's
        // local z with the ghost template's local z.
        startingZ = myTransform.localPosition.z + ghostTarget.transform.localPosition.z;

        Renderer renderer = GetComponentInChildren<Renderer>();
        myColliders = GetComponentsInChildren<Collider>();
        
        // The instanced material means turning it red affects only this object.
        material = renderer.material;
        originalColor = material.color;

        myTile = GetComponentInParent<GameTile>();

        CreateGhost();
	}
	
	public void Init (CanDragHandler canDragHandler, DeterminePositionHandler positionHandler)
	{
		Init(canDragHandler, positionHandler, null);
	}
	
	public void Init (CanDragHandler canDragHandler, DeterminePositionHandler positionHandler, ChangedPositionHandler onChangedPosition)
	{
		CanBeDragged = canDragHandler;
		DeterminePosition = positionHandler;
		OnChangedPosition = onChangedPosition;
	}
	
	void ToggleColliders (bool enable)
	{
		if (myColliders != null) {
			foreach (Collider myCollider in myColliders) {
				myCollider.enabled = enable;
			}
		}
	}
	
	void OnMouseDown ()
	{
		if (CanBeDragged != null) {
			// If no handler is set, canDrag keeps its previous value, which is false at first.
			canDrag = CanBeDragged();
		}

		pastDragMinThreshold = false;

		dragStartPosition = Input.mousePosition;

		if (!canDrag)
			return;
		
		GameplayAudio.PlayTileGrabbed();

		ToggleColliders (false);
		
		// Raise object when dragging...
		Vector3 pos = myTransform.position;
		// The z value changes by z times zOffsetOnDrag. For example, z = -2 with an offset of 0.5
		// gives -3; with the default of 0, the object does not move.
		Vector3 newPos = new Vector3 (pos.x, pos.y, pos.z + (pos.z * zOffsetOnDrag));
		myTransform.position = newPos;
		
		GameManager.StartDrag(this.gameObject);
	}
	
	void OnMouseUp ()
	{
		// Colliders come back on at every release, even when the drag was refused.
		ToggleColliders (true);
		
		if (!canDrag)
			return;
		
		HideGhost();
		SetNewPosition();
		
		GameManager.StopDrag(myTile);
	}

	void OnMouseDrag ()
	{
		if (!canDrag)
			return;

		Vector3 currentMousePosition = Input.mousePosition;

		// To prevent tiles from jumping when tapped.
		if (!pastDragMinThreshold)
		{
			// The threshold is a squared screen distance, so 75 is about 8.7 pixels; a tap smaller
			// than that never moves the tile.
			float diff = (currentMousePosition - dragStartPosition).sqrMagnitude;
			if (diff > 75f) 
				pastDragMinThreshold = true;
			else return;
		}

        Vector3 target = myTransform.position;

        // Where are we dragging it?
        RaycastHit hit = new RaycastHit();
        // Only layer 9 is hit, within 1000 units. When nothing is hit, the target stays at the
        // current position.
        int layerMask = 1 << 9;
        Ray ray = Camera.main.ScreenPointToRay(currentMousePosition);
        int maxLength = 1000;
        if (Physics.Raycast(ray, out hit, maxLength, layerMask))
        {
            target = new Vector3(hit.point.x, hit.point.y, myTransform.position.z);
        }

		target = AdjustToBounds(target);
		
		// Smooth the movement.
		float smoothTime = 0.06f;
		// With a smooth time of 0.06 s, each frame moves the object toward the target, not onto
		// it.
		Vector3 newPos = Vector3.SmoothDamp(myTransform.position, target, ref velocity, smoothTime);
		myTransform.position = newPos;

		// Find the closest spot we can drop it.
		Transform closestPosition = DeterminePosition();

		if (closestPosition != null)
		{
			ghost.SetActive(true);
			DetermineGhostPosition(closestPosition);
		}

		// When the slot is not available, the tile turns red and the ghost is hidden.
		// DetermineGhostPosition has already run the same check.
		bool availableSpot = IsTransformAvailable(closestPosition);
		ToggleColour(availableSpot);
		
		if (!availableSpot)
		{
			HideGhost();
		}
	}
	
	void CreateGhost ()
	{
		ghost = Instantiate(ghostTarget);
		ghost.name = "Ghost";
		
		Material ghostMat = ghost.GetComponentInChildren<Renderer>().material;
		Color ghostColour = Color.white;
		// Color.white has an alpha of 1, which is halved to 0.5.
		ghostColour.a /= 2f;
		ghostMat.color = ghostColour;
		
		ghost.transform.SetParent(myTransform.parent);
		
		Collider[] ghostColliders = ghost.GetComponentsInChildren<Collider>();
		foreach (Collider c in ghostColliders)
		{
			c.enabled = false;
		}
		
		HideGhost();
	}
	
	void HideGhost ()
	{
		// A hidden ghost is parked under this object's grandparent, so it no longer counts as a
		// child of any slot.
		ghost.transform.SetParent (myTransform.parent.parent);
		ghost.SetActive(false);
	}
	
	void DetermineGhostPosition (Transform closestPosition)
	{
		MoveGhost(closestPosition);
		if(!IsTransformAvailable(closestPosition))
		{
			HideGhost();
		}
	}
	
	void MoveGhost (Transform newParent)
	{
		ghost.transform.SetParent(newParent);
		ghost.transform.localPosition = new Vector3(0, 0, startingZ);
		// Only the template's x rotation is kept; y and z are zeroed.
		ghost.transform.localEulerAngles = new Vector3(ghostTarget.transform.localEulerAngles.x, 0, 0);
		ghost.transform.localScale = ghostTarget.transform.localScale;
	}
	
	void SetNewPosition ()
	{
		Transform newTransform = DeterminePosition();
		if (IsTransformAvailable(newTransform))
		{
			MoveToNewSlot(newTransform);
		} else {
			SnapBack();
		}
		
		// The colour is restored whichever branch ran. OnChangedPosition runs here even after a
		// snap back, and when a handler is set it also runs inside MoveToNewSlot, so a successful
		// drop calls it twice.
		Reset();
		
		if (OnChangedPosition != null)
		{
			OnChangedPosition();
		}
	}
	
	/// <summary>
	/// Checks run in this order: null, then an occupied tile, then any MoveFloorBase, which means
	/// available, and finally the child count. An empty slot passes, a slot with one child passes
	/// only while the ghost is visible inside it, and this object's current parent always passes.
	/// </summary>
	bool IsTransformAvailable (Transform prospect)
	{
		if (prospect == null)
		{
			return false;
		}

		if (IsCharacterOnDesiredTile(prospect))
		{
			return false;
		}

		int activeValue = 0;
		if (ghost.activeSelf)
		{
			activeValue++;
		}

		MoveFloorBase moveFloor = prospect.GetComponentInChildren<MoveFloorBase>();
		if(moveFloor != null)
		{
			return true;
		}

		return (prospect.childCount <= activeValue) || (prospect == myTransform.parent);
	}

	void MoveToNewSlot (Transform newSlot)
	{
		myTransform.SetParent(newSlot);
		
		if (OnChangedPosition != null)
		{
			OnChangedPosition ();
		} else {
			// Without a handler, this zeroes the local position and rotation and refreshes myTile;
			// with a handler, placement is left to it.
			myTransform.localPosition = Vector3.zero;
			myTransform.localEulerAngles = Vector3.zero;
			myTile = GetComponentInParent<GameTile>();
		}
	}
	
	void ToggleColour (bool isValid)
	{
		Color c = (isValid)? originalColor : Color.red;
		
		material.color = c;
	}
	
	void SnapBack ()
	{
		// Only the local position is reset and the parent is unchanged, so the object returns to
		// its slot's centre and the raised z is undone.
		myTransform.localPosition = Vector3.zero;
	}

	void Reset ()
	{
		material.color = originalColor;
	}

	Vector3 AdjustToBounds(Vector3 position)
	{
		// Each axis is clamped on its own. For example, an x beyond the Right bound becomes the
		// Right bound, while y is checked separately against Down and Up.
		Dictionary<GridBounds, float> idealBounds = myTile.tile.grid.gridBounds;

		Vector3 clamped = position;

		// Bounds to not let the tile off the sides.
		if(position.x < idealBounds[GridBounds.Left])
		{
			clamped = new Vector3(idealBounds[GridBounds.Left], clamped.y, clamped.z);
		}
		else if(position.x > idealBounds[GridBounds.Right])
		{
			clamped = new Vector3(idealBounds[GridBounds.Right], clamped.y, clamped.z);
		}

		if(position.y < idealBounds[GridBounds.Down])
		{
			clamped = new Vector3(clamped.x, idealBounds[GridBounds.Down], clamped.z);
		}
		else if(position.y > idealBounds[GridBounds.Up])
		{
			clamped = new Vector3(clamped.x, idealBounds[GridBounds.Up], clamped.z);
		}

		return clamped;
	}

	bool IsCharacterOnDesiredTile(Transform desiredPosition)
	{
		// Searches the slot and its ancestors for a GameTile; any character in that tile's list
		// blocks the drop.
		var desiredTile = desiredPosition.GetComponentInParent<GameTile>();
		return (desiredTile != null) && (desiredTile.characters.Count > 0);
	}
}
