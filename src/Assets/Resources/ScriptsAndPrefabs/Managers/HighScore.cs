/// <summary>
/// Holds per-game scores and timers; ToString joins only the scores with semicolons, for example
/// 10;0;25.
/// </summary>
public class HighScore
{
    public long[] gameScores;
    public float[] timers;

    public HighScore(long[] gameScores, float[] timers)
    {
        this.gameScores = gameScores;
        this.timers = timers;
    }

    public override string ToString()
    {
        return string.Join(";", gameScores);
    }
}
