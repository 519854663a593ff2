namespace NorneRel
{
    public class ServicesConfig
    {
        public enum Servers
        {
            Staging,
            Production
        }

        private static ServicesConfig instance;

        public Servers TargetDataServer = Servers.Staging;

        public static ServicesConfig inst {
            get {
                if (instance == null) {
                    instance = new ServicesConfig ();
                }
                return instance;
            }
        }
    }
}
