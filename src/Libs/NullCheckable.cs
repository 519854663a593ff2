public interface NullCheckable
{
}
