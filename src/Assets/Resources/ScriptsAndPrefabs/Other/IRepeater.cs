/// <summary>
/// re-reads the current spoken instruction when asked, e.g. after a long silence
/// </summary>
public interface IRepeater
{
    void RepeatInstruction();
}
