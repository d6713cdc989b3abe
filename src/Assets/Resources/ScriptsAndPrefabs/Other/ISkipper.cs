/// <summary>
/// lets an outside caller end a tutorial early and start the game
/// </summary>
public interface ISkipper
{
    void QuitTutorial();
}
