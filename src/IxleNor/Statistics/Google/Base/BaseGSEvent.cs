/*
 * Base for analytics event hits. The constructor checks that a client ID is set, then seeds the
 * shared fields: protocol version, tracking ID, the client ID's MD5, hit type "event", app name
 * and version. Each subclass constructor then adds its own category, action, label and value.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ZennoNix;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace IxleNor.Statistics.Google.Base
{
    public class BaseGSEvent : IGSEvent
    {
        private Dictionary<string, string> m_parameters;

        public BaseGSEvent()
        {
            // A failed Debug.Assert is logged as LogType.Assert, which the callback installed by
            // ExceptionsHandlerInitializer turns into the bug report screen.
            UnityEngine.Debug.Assert(GoogleAnaliticsConfiguration.GetInstance().ClientId != null && !GoogleAnaliticsConfiguration.GetInstance().ClientId.Equals(string.Empty), 
			                        "Client ID must be set before sending statistics.");
            m_parameters = new Dictionary<string, string>();
            AddParameter("v", GoogleAnaliticsConfiguration.GetInstance().ProtocolVersion);
            AddParameter("tid", GoogleAnaliticsConfiguration.GetInstance().TrackingId);
            // The client ID is sent as its MD5 sum, not as the raw value.
            AddParameter("cid", Common.StringHelper.Md5Sum(GoogleAnaliticsConfiguration.GetInstance().ClientId));
            AddParameter("t", "event");
            AddParameter("an", "FishingParadise3D");
            AddParameter("av", AppVersion.SharedInstance.FullRevisionVersion);
        }
	
        protected void AddParameter(string key, string val)
        {
            m_parameters.Add(key, WWW.EscapeURL(val));
        }

        public Dictionary<string, string> GetParameters()
        {
            return m_parameters;
        }
    }
}
