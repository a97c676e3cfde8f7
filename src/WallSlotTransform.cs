using UnityEngine;

/// <summary>
/// use with multiple object walls. make up and down walls children and have them each use slot transforms (make new empties children of gametile)
/// -find to see which gotile is closest. find the position of current slot makes sure enabled and collider enabled thsi is who shoudl be target of dragging snap.
/// </summary>
public class WallSlotTransform : MonoBehaviour
{
	/// <summary>
	/// Slot this transform marks. A blank tile's children are searched for these when snapping a
	/// dragged wall.
	/// </summary>
	public WallSlot slot;
}
