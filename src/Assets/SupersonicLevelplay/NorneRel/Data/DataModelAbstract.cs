namespace NorneRel.Data
{
    public abstract class DataModelAbstract<T>
    {
        public T Data;

        public abstract void GenerateDefaultData();
    }
}
