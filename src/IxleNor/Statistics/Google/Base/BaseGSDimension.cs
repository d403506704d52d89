/*
 * Base for analytics custom-dimension sets. Subclass constructors add key/value pairs, each value
 * URL-escaped, and GetParameters returns the live dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxleNor.Statistics.Google.Base
{
    public class BaseGSDimension: IGSDimension
    {
        private Dictionary<string, string> m_parameters;

        public BaseGSDimension()
        {
            m_parameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each key can be added only once.
        /// </summary>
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
