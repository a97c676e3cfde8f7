/*
 * Represents one grid cell in the level editor, holding at most one content object taken from the
 * grid's TileSet. Content can be set by index, by prefab or by pasting a copy. Each path clones
 * into content, and SetContentTransform parents the clone, restores the scale of the prefab
 * matched by name, clears its rotation and places it half its depth toward negative z. The tile's
 * own renderer is hidden once play starts. While the tile is selected, its gizmo draws an outline
 * and snaps it back to the lockedPosition set by Grid.
 */
using System.Linq;
using UnityEngine;
using System;

public class Tile : MonoBehaviour
{
    public Grid grid;
    public GameObject content;
    public int contentIndex;
    [HideInInspector] public Vector3 lockedPosition;
    [HideInInspector] public int row;
    [HideInInspector] public int column;

    private void Start()
    {
        GetComponent<Renderer>().enabled = false;
    }

    public void PasteContent(GameObject copiedContent)
    {
        // A pasted copy is matched to its tile-set prefab by name to find its index, and the copy
        // itself is then cloned.
        contentIndex = grid.tileSet.tiles.ToList().IndexOf(GetOriginalPrefab(copiedContent));
        ApplyContent(copiedContent);
    }

    public void SetContent(int contentIndex)
    {
        this.contentIndex = contentIndex;
        ApplyContent(GetContentFromIndex());
    }

    public void SetContent(GameObject content)
    {
        contentIndex = grid.tileSet.tiles.ToList().IndexOf(content);
        ApplyContent(GetContentFromIndex());
    }

    public void RotateClockwise()
    {
        if (content == null)
        {
            return;
        }

        content.transform.Rotate(new Vector3(0, 0, -90));
        var eulers = content.transform.localRotation;

        if (Mathf.Abs(eulers.z) == 360)
        {
            Vector3 reset = new Vector3(eulers.x, eulers.y, 0);
            content.transform.eulerAngles = reset;
        }
    }

    public void DeleteContent()
    {
        if (content != null)
        {
            DestroyImmediate(content);
            content = null;
        }
    }

    private void ApplyContent(GameObject toClone)
    {
        // Re-applying the current content would destroy the very object about to be cloned, so
        // this case returns early.
        if (toClone == content)
        {
            return;
        }

        DestroyContent();
        content = Instantiate(toClone, transform.position, toClone.transform.rotation);
        // Instantiate adds "(Clone)" to the name; restoring the original name lets
        // GetOriginalPrefab match it by name later.
        content.name = toClone.name;
        SetContentTransform();
    }

    public void SetContentFromPrefab(GameObject prefab)
    {
        DestroyContent();
        // Uses the given object itself as content, not a clone, and reparents it under this tile.
        content = prefab;
        SetContentTransform();
    }

    public void RebuildContent()
    {
        SetContentTransform();
    }

    private void SetContentTransform()
    {
        GameObject originalPrefab = GetOriginalPrefab(content);
        content.transform.parent = transform;
        content.transform.localScale = originalPrefab.transform.localScale;
        // Rotation is reset here, so RebuildContent discards any turn made with RotateClockwise.
        content.transform.rotation = Quaternion.identity;
        // Places the content half its depth toward negative z; a local z scale of 4 gives a local
        // z position of -2.
        Vector3 position = new Vector3(0, 0, -content.transform.localScale.z / 2);
        content.transform.localPosition = position;
    }

    private void DestroyContent()
    {
        if (content != null)
        {
            DestroyImmediate(content);
        }
    }

    public GameObject GetContentFromIndex()
    {
        return grid.tileSet.tiles[contentIndex];
    }

    public string[] GetTileNames()
    {
        if (grid.tileSet == null || grid.tileSet.tiles == null)
        {
            return new string[0];
        }

        // Null entries become empty strings so that each name keeps the same index as its prefab
        // in the tile set.
        return grid.tileSet.tiles.Select(t => t != null ? t.transform.name : string.Empty).ToArray();
    }

    private GameObject GetOriginalPrefab(GameObject tilePrefab)
    {
        return grid.tileSet.tiles.ToList().Find(prefab => prefab.name == tilePrefab.name);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(transform.position, grid.tileUnitSize * Vector3.one * 0.98f);
        // Resets the local position while the tile is selected, so moving it in the editor is
        // undone.
        transform.localPosition = lockedPosition;
    }
}
