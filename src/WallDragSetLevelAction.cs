/// <summary>
/// On entering its game state, asks WallDragManager to switch to the configured level.
/// </summary>
public class WallDragSetLevelAction : GameStateAction
{
    public string level;

    protected override void OnEnter() 
    {
        UnitySingleton<WallDragManager>.Instance.SetLevel(level);
    }
}
