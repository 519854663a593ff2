public class LevelProgressData
{
    public int LevelId;
    public int Score;
    public int PlayCount;

    public LevelProgressData()
    {
    }

    public LevelProgressData(int levelId, int score, int playCount)
    {
        LevelId = levelId;
        Score = score;
        PlayCount = playCount;
    }
}
