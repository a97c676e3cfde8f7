/// <summary>
/// Sets the tile type to Trigger once GameTile's delayed Init runs.
/// </summary>
public class TriggerTile : ColourCodedTile
{
    public override void Init()
    {
        tileType = TileType.Trigger;
    }
}
