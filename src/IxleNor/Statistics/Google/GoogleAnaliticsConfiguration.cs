/*
 * A lazily created singleton for analytics settings. Tracking ID, protocol version and server URL
 * are read once from the "_Configs/google_stats" config. ClientId starts unset and must be
 * assigned before any BaseGSEvent is built, because that constructor asserts it is non-empty.
 */
namespace IxleNor.Statistics.Google
{
    public class GoogleAnaliticsConfiguration
    {
        private GoogleAnaliticsConfiguration()
        {
            ConfigReader reader = new ConfigReader("_Configs/google_stats");
            TrackingId = reader.GetValue("tracking_id");
			ProtocolVersion = reader.GetValue("protocol_version");
			ServerUrl = reader.GetValue("server_url");
        }

		public string ClientId{ get; set;}

        public string TrackingId { get; private set; }

		public string ProtocolVersion { get; private set; }

		public string ServerUrl { get; private set; }

        private static GoogleAnaliticsConfiguration _instance;

        public static GoogleAnaliticsConfiguration GetInstance()
        {
            if (_instance == null)
            {
                _instance = new GoogleAnaliticsConfiguration();
            }
            return _instance;
        }

    }
}
