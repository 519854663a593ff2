public class Main
{
    public static readonly string APP_VERSION_STRING = UnityEngine.Application.version;
}
