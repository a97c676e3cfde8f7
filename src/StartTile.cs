/*
 * Spawns a copy of the assigned character prefab at spawnPoint once GameTile's delayed Init runs,
 * scaled to the grid, standing on this tile and facing the way the tile's content is turned.
 */
using UnityEngine;

public class StartTile : GameTile
{
    public GameObject character;
    public Transform spawnPoint;
    public TileSet characterList;
    public int charIndex;
    private const string missingCharacterError = "[LEVEL EDITOR] No character assigned to Start tile.";
    private const string gizmoSuffix = "_Icon";

    public override void Init()
    {
        tileType = TileType.Start;
        SpawnCharacter();
    }

    public void SpawnCharacter()
    {
        // Without a prefab only an error is logged and nothing spawns.
        if (character == null)
        {
            Debug.LogError(missingCharacterError);
            return;
        }

        GameObject go = Instantiate(character, spawnPoint.position, character.transform.rotation);
        // Prefab scale is multiplied by the grid unit, so a unit of 2 doubles it.
        go.transform.localScale *= tile.grid.tileUnitSize;
        go.name = character.name;
        Character c = go.GetComponent<Character>();
        c.currentTile = this;
        c.SetStartingDirection(tile.content.transform.localEulerAngles);
    }
}
