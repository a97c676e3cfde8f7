/// <summary>
/// Sets the tile type to MoveFloorBase once GameTile's delayed Init runs.
/// </summary>
public class MoveFloorBase : GameTile
{
    public override void Init()
    {
        tileType = TileType.MoveFloorBase;
    }
}
