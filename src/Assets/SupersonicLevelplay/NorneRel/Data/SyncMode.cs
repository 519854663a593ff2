namespace NorneRel.Data
{
    public enum SyncMode
    {
        LOCAL,
        REMOTE,
        BOTH
    }
}
