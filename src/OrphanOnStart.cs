using UnityEngine;

// Turned on tiles will unparent their content at start
public class OrphanOnStart : MonoBehaviour
{
  /// <summary>
  /// The parent must have a Tile component, because its content link is cleared before the parent
  /// is detached.
  /// </summary>
  private void Start()
  {
    if(transform.parent)
    {
      // Orphan content from the Tile, to prevent it being destroyed if/when the tile is destroyed
      transform.parent.gameObject.GetComponent<Tile>().content = null;
      transform.parent = null;
    }
  }
}
