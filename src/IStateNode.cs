/// <summary>
/// Two bool checks on a node: one after half a tile's distance, one for a state change.
/// </summary>
public interface IStateNode
{
    bool HalfTileDistancePassedReturnTrueIfCanNotContinue();
    bool CheckNewStateNodeReturnChanged();
}
