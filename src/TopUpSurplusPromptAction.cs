/// <summary>
/// On entering its game state, shows the top-up balance once it has been loaded.
/// </summary>
public class TopUpSurplusPromptAction : GameStateAction
{
    protected override void OnEnter()
    {
        UnitySingleton<TopUpManager>.Instance.SurplusPrompt();
    }
}
