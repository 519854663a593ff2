using System.Collections.Generic;

/// <summary>
/// Keeps the score, the moves used and the count collected per stat index during a level.
/// </summary>
public class GameStats
{
    private int score;
    private int moveUsed;
    private Dictionary<int, int> stats = new Dictionary<int, int>();

    public int Score
    {
        get { return this.score; }
    }

    public int MoveUsed
    {
        get { return this.moveUsed; }
    }

    public void TrackMove()
    {
        this.moveUsed++;
    }

    public void TrackScore(int points)
    {
        this.score += points;
    }

    public void TrackStat(int index, int count)
    {
        int current;
        this.stats.TryGetValue(index, out current);
        this.stats[index] = current + count;
    }

    public int GetStat(int index)
    {
        int current;
        this.stats.TryGetValue(index, out current);
        return current;
    }

    public void Reset()
    {
        this.score = 0;
        this.moveUsed = 0;
        this.stats.Clear();
    }
}
