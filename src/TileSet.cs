/*
 * Asset holding the ordered prefab list that tiles use by index and by name.
 */
using UnityEngine;

public class TileSet: ScriptableObject
{
    public GameObject[] tiles;
}
