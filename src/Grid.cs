/*
 * Builds and edits a rectangular grid of Tile children for a level editor, running in edit mode as
 * well as play mode. Cell positions come from GetPosition as column and row times tileUnitSize.
 * CreateMap wipes and recreates all tiles, Rebuild removes tiles outside gridSize and fills the
 * gaps, and the insert and delete methods change gridSize and then shift later tiles' indices,
 * names and locked positions. Most edits first call RefreshTiles to rebuild the tiles list from
 * the child hierarchy. In play mode, Awake records the grid's edges in gridBounds, and gizmos
 * outline every cell in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Grid: MonoBehaviour
{
    private const string tilePath = "Level Editor/Tile";
    private const string namingScheme = "Row {0} Column {1}";

    public List<Tile> tiles;
    public TileSet tileSet;
    public Color gridColor = Color.blue;
    public Vector2 gridSize = new Vector2(20, 20);
    public int tileUnitSize = 4;
    /// <summary>
    /// Filled only in play mode when tiles exist; otherwise it stays null.
    /// </summary>
    public Dictionary<GridBounds, float> gridBounds { get; internal set; }

    private Vector2 startPosition;
    private GameObject tilePrefab;

    /// <summary>
    /// Set in Awake, so with several grids the last one to wake is used.
    /// </summary>
    public static Grid instance;

    private void OnDrawGizmos()
    {
        Gizmos.color = gridColor;
        SetStartPosition();
        DrawGrid(false);
    }
	
	private void Awake() {
		instance = this;
        RefreshTiles();

        // Bounds are recorded only at runtime and only when there are tiles, because
        // DetermineGridBounds reads the corner tiles directly.
        if (tiles != null && tiles.Count > 0 && Application.isPlaying)
        {
            DetermineGridBounds();
        }
    }

    private void Start()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box)
        {
            // With a 20 by 20 grid and a unit size of 4, the box is 160 by 160 and its center is
            // placed at (40, 40).
            box.size = new Vector3(gridSize.x * tileUnitSize * 2, gridSize.y * tileUnitSize * 2, 1);
            box.center = new Vector3(box.size.x / 4, box.size.y / 4, box.center.z);
        }
    }

    private void DetermineGridBounds()
    {
        // The tile at the highest row and column gives the top-right values and tile (0, 0) the
        // bottom-left; these are tile centers, not outer edges.
        Tile lastTile = GetTileAtPosition((int)gridSize.y - 1, (int)gridSize.x - 1);
        Tile firstTile = GetTileAtPosition(0, 0);
        Vector3 topRight = lastTile.transform.position;
        Vector3 bottomLeft = firstTile.transform.position;

        gridBounds = new Dictionary<GridBounds, float>
        ()
        {
            { GridBounds.Up, topRight.y },
            { GridBounds.Right, topRight.x },
            { GridBounds.Down, bottomLeft.y },
            { GridBounds.Left, bottomLeft.x }
        };
    }

    public void CreateMap()
    {
        DestroyChildren();
        tilePrefab = Resources.Load<GameObject>(tilePath);

        Vector3 scale = new Vector3(tileUnitSize, tileUnitSize, tileUnitSize);
        // Scales the loaded prefab so every tile instantiated from it is tileUnitSize on each
        // axis.
        tilePrefab.transform.localScale = scale;

        SetStartPosition();
        DrawGrid(true);
    }

    private void SetStartPosition()
    {
        startPosition = new Vector2(0, 0);
    }

    private void DrawGrid(bool createTiles)
    {
        for (int currentRow = 0; currentRow < gridSize.y; currentRow++)
        {
            DrawRow(currentRow, createTiles);
        }
    }

    private void DrawRow(int row, bool createTiles)
    {
        for (int currentColumn = 0; currentColumn < gridSize.x; currentColumn++)
        {
            DrawTile(row, currentColumn, createTiles);
        }
    }

    private void DrawTile(int row, int column, bool createTiles)
    {
        Vector3 position = GetPosition(row, column);

        if (createTiles)
        {
            Tile tile = CreateTile(tilePrefab, position, row, column);
            tiles.Add(tile);
        }
        else
        {
            // In gizmo mode nothing is created; each cell is drawn as a tileUnitSize square at its
            // grid position.
            Gizmos.DrawWireCube(position, new Vector2(tileUnitSize, tileUnitSize));
        }
    }

    public Vector3 GetPosition(int row, int column)
    {
        // startPosition is always the origin, so row 2, column 3 with a unit size of 4 gives (12,
        // 8, 0).
        float height = startPosition.y + row;
        return new Vector2(column, height) * tileUnitSize;
    }

    private Tile CreateTile(GameObject prefab, Vector3 position, int row, int column)
    {
        GameObject newTile = Instantiate(prefab, position, Quaternion.identity);
        // Names are one-based, so row 2, column 3 is named "Row 3 Column 4"; SortTilesByName
        // orders children by these names.
        newTile.name = string.Format(namingScheme, row + 1, column + 1);
        newTile.transform.parent = transform;

        Tile tile = newTile.AddComponent<Tile>();
        tile.grid = this;
        // The local position is recorded so Tile's selection gizmo can snap the tile back here.
        tile.lockedPosition = tile.transform.localPosition;
        tile.row = row;
        tile.column = column;

        return tile;
    }

    private void MoveTile(Tile tile, int row, int column)
    {
        tile.transform.position = GetPosition(row, column);
        tile.name = string.Format(namingScheme, row + 1, column + 1);
        tile.lockedPosition = tile.transform.localPosition;
        tile.row = row;
        tile.column = column;
    }

    #region Destroy Tiles
    private void DestroyChildren()
    {
        RefreshTiles();

        foreach (Tile tile in tiles)
        {
            DestroyImmediate(tile.gameObject);
        }

        tiles = new List<Tile>();
    }

    public void Rebuild()
    {
        if (tilePrefab == null)
        {
            tilePrefab = Resources.Load<GameObject>(tilePath);
        }

        RefreshTiles();

        List<Tile> tilesToRemove = new List<Tile>();

        foreach (Tile tile in tiles)
        {
            // Tiles outside the current gridSize are destroyed and collected, then removed from
            // the list after the loop, because the list cannot change during foreach.
            if (tile.row >= gridSize.y || tile.column >= gridSize.x)
            {
                DestroyImmediate(tile.gameObject);
                tilesToRemove.Add(tile);
                continue;
            }

            // Surviving tiles that have content get its parent, scale and position reapplied.
            if (tile.content != null)
            {
                tile.RebuildContent();
            }
        }

        tilesToRemove.ForEach(tile => tiles.Remove(tile));
        SetStartPosition();

        for (int row = 0; row < gridSize.y; row++)
        {
            for (int column = 0; column < gridSize.x; column++)
            {
                // Only empty cells get new tiles; existing tiles are not moved.
                if (!HasTileAtPosition(row, column))
                {
                    Vector3 position = GetPosition(row, column);
                    Tile newTile = CreateTile(tilePrefab, position, row, column);
                    tiles.Add(newTile);
                }
            }
        }
    }
    #endregion

    #region Adding Tiles
    public void CreateNewColumn(int column)
    {
        tilePrefab = Resources.Load<GameObject>(tilePath);
        RefreshTiles();

        // gridSize grows first, then every tile at or right of the column shifts by one to free
        // it; inserting at column 2 of 5 moves old columns 2 to 4 to columns 3 to 5.
        gridSize.x += 1;
        ShiftColumn(column, 1);

        for (int row = 0; row < gridSize.y; row++)
        {
            Vector3 position = GetPosition(row, column);
            Tile newTile = CreateTile(tilePrefab, position, row, column);
            tiles.Add(newTile);
        }

        SortTilesByName();
    }

    public void CreateNewRow(int row)
    {
        tilePrefab = Resources.Load<GameObject>(tilePath);
        RefreshTiles();

        gridSize.y += 1;
        ShiftRow(row, 1);

        for (int column = 0; column < gridSize.x; column++)
        {
            Vector3 position = GetPosition(row, column);
            Tile newTile = CreateTile(tilePrefab, position, row, column);
            tiles.Add(newTile);
        }

        SortTilesByName();
    }
    #endregion

    #region Deleting Tiles
    public void DeleteRow(int row)
    {
        RefreshTiles();

        gridSize.y -= 1;

        // Destroyed tiles compare equal to null under Unity's object equality, so the next filter
        // removes them from the list.
        tiles.FindAll(obj => obj.row == row).ForEach(obj => DestroyImmediate(obj.gameObject));
        tiles = tiles.FindAll(obj => obj != null);
        // With the row's tiles gone, every tile at or above it moves down by one, so row + 1 takes
        // its place.
        ShiftRow(row, -1);
    }

    public void DeleteColumn(int column)
    {
        RefreshTiles();

        gridSize.x -= 1;

        tiles.FindAll(obj => obj.column == column).ForEach(obj => DestroyImmediate(obj.gameObject));
        tiles = tiles.FindAll(obj => obj != null);
        ShiftColumn(column, -1);
    }

    private void ShiftRow(int row, int shiftAmount)
    {
        List<Tile> tilesToShift = tiles.FindAll(obj => obj.row >= row);

        foreach (Tile tile in tilesToShift)
        {
            MoveTile(tile, tile.row + shiftAmount, tile.column);
        }
    }

    private void ShiftColumn(int column, int shiftAmount)
    {
        List<Tile> tilesToShift = tiles.FindAll(obj => obj.column >= column);

        foreach (Tile tile in tilesToShift)
        {
            MoveTile(tile, tile.row, tile.column + shiftAmount);
        }
    }
    #endregion
    
    private bool HasTileAtPosition(int row, int column)
    {
        return GetTileAtPosition(row, column) != null;
    }

    private Tile GetTileAtPosition(int row, int column)
    {
        // Returns the first matching tile, or null when no tile has that row and column.
        return tiles.Find(tile => tile.column == column && tile.row == row);
    }

    public void RefreshTiles()
    {
        // With no children the list is left unchanged. GetComponentsInChildren also returns a Tile
        // on the grid's own object, which is skipped.
        if (transform.childCount > 0)
        {
            Tile[] children = GetComponentsInChildren<Tile>();
            tiles = new List<Tile>();

            foreach (Tile child in children)
            {
                if (child.gameObject == gameObject)
                {
                    continue;
                }

                tiles.Add(child);
            }
        }
    }

    private void SortTilesByName()
    {
        var tileTransforms = new List<Transform>();

        var myTransform = transform;
        var count = myTransform.childCount;
        // All children, not just tiles, are detached in reverse order and reattached in sorted
        // order; each reattached child becomes the last sibling, so sibling order ends up matching
        // name order.
        for (var i = count - 1; i >= 0; i--)
        {
            var childTransform = myTransform.GetChild(i);
            tileTransforms.Add(childTransform);
            childTransform.parent = null;
        }

        tileTransforms.Sort((t1, t2) => t1.name.CompareTo(t2.name));

        foreach (var t in tileTransforms)
        {
            t.parent = myTransform;
        }
    }
}
