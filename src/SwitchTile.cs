/// <summary>
/// Sets the tile type to Switch once GameTile's delayed Init runs.
/// </summary>
public class SwitchTile : ColourCodedTile
{
    public override void Init()
    {
        tileType = TileType.Switch;
    }
}
