/*
 * Grid tile base that finds its four neighbours by short raycasts and picks the next waypoint for
 * a character walking across it. Awake and Start each start a coroutine that waits the same random
 * 0.1 to 1 second: DoAwake then looks up the parent Tile, and DoStart then calls the overridable
 * Init. Because Start runs after Awake, Init's wait ends no earlier than the one that sets tile.
 * GetNextWaypoint must set contentPosition before FindNeighbours, since every ray starts there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameTile : MonoBehaviour
{
    /// <summary>
    /// Rebuilt by FindNeighbours with all four directions as keys; a value is null where nothing
    /// open lies within one tile.
    /// </summary>
    public Dictionary<MoveDirection, GameTile> neighbours { get; internal set; }
    [HideInInspector]
    public List<Character> characters;
    internal TileType tileType;
    internal Tile tile;
    internal Vector3 contentPosition;


    private float rnd;

    private void Awake()
    {
        characters = new List<Character>();
        StartCoroutine(DoAwake());
    }

    private void Start()
    {
        StartCoroutine(DoStart());
    }

    private IEnumerator DoAwake()
    {
        // Set before the first yield, so the value is already fixed when DoStart waits on it.
        rnd = Random.Range(0.1f, 1);
        yield return new WaitForSeconds(rnd);

        tile = GetComponentInParent<Tile>();
    }

    private IEnumerator DoStart()
    {
        yield return new WaitForSeconds(rnd);

        Init();
    }

    public virtual void Init()
    {

    }

    internal Waypoint GetNextWaypoint(MoveDirection characterDirection)
    {
        Vector3 parentPos = tile.transform.position;
        // Rays start from the tile's centre moved back in z by tileUnitSize plus 0.5, so a unit of
        // 1 gives an offset of 1.5.
        contentPosition = new Vector3(parentPos.x, parentPos.y, parentPos.z - (tile.grid.tileUnitSize + 0.5f));

        FindNeighbours();

        // Candidates are tried in this order, each turned by the character's direction; the first
        // with an open neighbour becomes the waypoint.
        List<MoveDirection> relativeDirections = new List<MoveDirection>() { MoveDirection.Up, MoveDirection.Right, MoveDirection.Left, MoveDirection.Down };

        foreach(MoveDirection direction in relativeDirections)
        {
            MoveDirection relativeDirection = GetRelativeDirection(direction, characterDirection);

            GameTile tileInRelDir = GetNeighbour(relativeDirection);

            if(tileInRelDir != null)
            {
                return new Waypoint(tileInRelDir, relativeDirection, tileInRelDir.transform.position);
            }
        }

        // With no open neighbour the waypoint stays on this tile and keeps the character's
        // direction.
        return new Waypoint(this, characterDirection, transform.position);
    }

    // Find non-null tiles in the up, down, left, and right directions
    public void FindNeighbours()
    {
        Dictionary<MoveDirection, GameTile> n = new Dictionary<MoveDirection, GameTile>();

        n.Add(MoveDirection.Up, FindNeighbourAtPosition(MoveDirection.Up));
        n.Add(MoveDirection.Right, FindNeighbourAtPosition(MoveDirection.Right));
        n.Add(MoveDirection.Down, FindNeighbourAtPosition(MoveDirection.Down));
        n.Add(MoveDirection.Left, FindNeighbourAtPosition(MoveDirection.Left));

        neighbours = n;
    }

    // Return a tile that is along the specified moveDirection from the currentTile
    private GameTile FindNeighbourAtPosition(MoveDirection moveDirection)
    {
        Vector2 direction = Vector2.zero;

        switch (moveDirection)
        {
            case MoveDirection.Up:
                direction = new Vector2(0, 1);
                break;
            case MoveDirection.Right:
                direction = new Vector2(1, 0);
                break;
            case MoveDirection.Down:
                direction = new Vector2(0, -1);
                break;
            case MoveDirection.Left:
                direction = new Vector2(-1, 0);
                break;
        }

        RaycastHit hit;
        int layerMask = 1 << 8;
        Ray ray = new Ray(contentPosition, direction);

        // The ray is one tile unit long and only sees layer 8, so only the adjacent tile can be
        // hit.
        if (Physics.Raycast(ray, out hit, tile.grid.tileUnitSize, layerMask))
        {
            GameTile targetTile = hit.transform.GetComponentInParent<GameTile>();
            
            // A wall-type tile is dropped only when a Wall component sits above the hit collider;
            // a wall-type tile without one is still returned.
            if(targetTile.tileType == TileType.Wall)
            {
                // This will happen if we hit the inside of a wall that has not been deleted yet
                Wall wall = hit.transform.GetComponentInParent<Wall>();
                if(wall != null)
                {
                    return null;
                }
            }

            return targetTile;
        }
        else
        {
          return null;
        }
    }

    private GameTile GetNeighbour(MoveDirection direction)
    {
        // Requires neighbours to be filled already; GetNextWaypoint calls FindNeighbours just
        // before.
        return neighbours[direction];
    }

    public bool IsOpenNeighbour(GameTile tile)
    {
        FindNeighbours();
        return neighbours.ContainsValue(tile);
    }

    public static MoveDirection GetRelativeDirection(MoveDirection direction, MoveDirection characterDirection)
    {
      int directionCount = typeof(MoveDirection).GetEnumNames().Length;

      int d = (int)direction;
      int c = (int)characterDirection;

      // Adds the two enum values and wraps once by the count of enum names; with four names, 3
      // plus 2 gives 5, which wraps to 1.
      int i = d + c;
      if (i >= directionCount) 
      {
        i -= directionCount;
      }
      return (MoveDirection)i;
    }
}
