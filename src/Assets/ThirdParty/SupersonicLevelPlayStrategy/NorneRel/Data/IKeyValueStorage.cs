namespace NorneRel.Data
{
    public interface IKeyValueStorage
    {
    }
}
