/// <summary>
/// Singleton based on GameObjectGameSingleton whose instance setup adds nothing of its own.
/// </summary>
public class ScreenSizeUpdater: GameObjectGameSingleton<ScreenSizeUpdater>
{
    protected override void InitSingletonInstance()
    {
    }
}
