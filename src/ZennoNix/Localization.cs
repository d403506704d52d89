/*
 * Serves translated strings, loading on first use every text asset under the internationalization
 * resource folder. The asset named like the config file becomes the configuration; every other
 * asset is parsed as an XML string table keyed by its systemLanguage. One table is then chosen:
 * the system language's when auto-detection is on and such a table exists, otherwise the default
 * language's. Lookups lower-case the id, so keys are case-insensitive. A missing key or table
 * fails an assertion. If no config asset parses, the default configuration is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ZennoNix;
using UnityEngine;
using IxleNor.Common;

namespace ZennoNix
{
    public class Localization
    {

    	private const string STRING_RESOURCES_PATH="_Internationalization";
    	private const string LOCALIZATION_CONFIG_FILE="_Configs/internationalization_config";
    	
    	private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(Localization));
    	
    	/// <summary>
    	/// Holds one language's strings keyed by lower-cased id. If an id repeats within a file,
    	/// the last value wins.
    	/// </summary>
    	private class TranslationStringsHash {
    		private Dictionary<string, string> m_strings;
    		private string m_systemLanguage;
    		
    		public TranslationStringsHash(XmlLocalizedStrings xmlStrings) {
    			m_systemLanguage=xmlStrings.systemLanguage;
				m_strings=new Dictionary<string, string>();
    			foreach (XmlLocalizedStrings.LocalizedString s in xmlStrings.strings) {
    				m_strings[s.id.ToLower()]=s.value;
    			}
    		}

    		public Dictionary<string, string> Strings {
    			get {return m_strings;}
    		}
    		
    		public string Language {
    			get {return m_systemLanguage;}
			}
			
			public string GetTranslation (string id)
			{
				string key = id.ToLower ();
				string translation;
				if (m_strings.TryGetValue (key, out translation)) {
					return translation;
				}
				// No translation for that key
				return null;
			}
    	}
    	
    	private static Dictionary<string, TranslationStringsHash> s_translationData=null;
    	private static TranslationStringsHash s_currentTranslationStrings=null;
    	
    	/// <summary>
    	/// Set only after both loading and language selection, so Init does nothing on later calls
    	/// and never retries.
    	/// </summary>
    	private static bool s_initialized=false;
    	
    	private static LocalizationConfig s_config=null;

    	public static string Translate(string id) {
    		Init();
    		
    		IxleNor.Debug.Assert(s_currentTranslationStrings != null);
			
			// Because GetTranslation lower-cases the id, "IDS_QUIT" and "ids_quit" find the same
			// entry. An unknown id yields null, which the next assert reports.
			string translatedString = s_currentTranslationStrings.GetTranslation(id);
			IxleNor.Debug.Assert(translatedString != null, "Translate fail: " + id);
			
			return translatedString;
        }

        public static string Translate(string id, params object[] args)
        {
            string locStr = Localization.Translate(id);
            // Example: a translation "{0} coins" with the argument 5 gives "5 coins".
            return string.Format(locStr, args);
        }
		
		private static void Init()
		{
			if (!s_initialized) 
			{
				LoadTranslations ();
				SetCurrentLanguage();
				s_initialized = true;
			}
		}

    	private static void LoadTranslations()
    	{
    		s_translationData=new Dictionary<string, TranslationStringsHash>();
    		LOG.Debug("Loading translations");
    		
    		TextAsset[] translations=UnityHelper.LoadAllResources<TextAsset>(STRING_RESOURCES_PATH);
    		LOG.Debug(string.Format("Loaded {0} text assets", translations.Length));
    		
    		foreach(TextAsset ta in translations) {
    			LOG.Debug("Parsing " + ta.name);
    			string text=UnityHelper.GetTextWithoutBOM(ta);
    			// The match uses the asset name alone, so Path.GetFileName reduces the config path
    			// to "internationalization_config".
    			if(ta.name == Path.GetFileName(LOCALIZATION_CONFIG_FILE)) {
    				ParseConfigText(text, ta.name);
    			} else {
	    			ParseStringsXmlText(text, ta.name);
    			}    			
    		}
    		
    		if(s_translationData.Keys.Count==0) {
    			LOG.Error(string.Format("No valid translation files are found in '{0}'", STRING_RESOURCES_PATH));
    		}
    		
    		// This is checked after the loop because the config asset can appear anywhere among
    		// the loaded assets.
    		if(s_config==null) {
    			LOG.Warn(string.Format("No valid localization configuration file is found in '{0}'. Using default configuration.", STRING_RESOURCES_PATH));
    			s_config=new LocalizationConfig();
    		}
    	}

        public static string FormatCurrency(float value)
        {
        	Init();
		    // With the default format "${0:0,0.00}", the value 1234.5 formats as $1,234.50. Group
		    // and decimal separators follow the current culture.
		    return string.Format(s_config.currencyFormat, value);
        }

        public static string TryTranslate(string text)
        {
            return Translate(text);
        }
    	
    	private static void ParseConfigText(string text, string filename)
    	{
			LocalizationConfig config=null;
    		try {
				config=XMLHelper.LoadFromXMLText<LocalizationConfig>(text);
    		} catch (Exception e) {
    			LOG.Error(e);
    		}
    		
    		if(config == null) {
    			LOG.Error("Can not parse config file: "+Path.Combine(STRING_RESOURCES_PATH, filename));
    		} else {
    			s_config=config;
    		}    		
    	}
    	
    	private static void ParseStringsXmlText(string text, string filename)
    	{    		
    		XmlLocalizedStrings strings=null;
    		try {
				strings=XMLHelper.LoadFromXMLText<XmlLocalizedStrings>(text);
    		} catch (Exception e) {
    			LOG.Error(e);
    		}
    		
    		if(strings == null) {
    			LOG.Error("Can not parse strings from resource file: "+Path.Combine(STRING_RESOURCES_PATH, filename));
    		} else {
    			TranslationStringsHash translations=new TranslationStringsHash(strings);
    			// A second table for the same language is logged and dropped, so the first file
    			// loaded wins.
    			if(s_translationData.ContainsKey(translations.Language)) {
    				LOG.Error(string.Format("Found duplicate translation. Language: {0} Resource file: {1}", translations.Language, Path.Combine(STRING_RESOURCES_PATH, filename)));
    			} else {
    				s_translationData[translations.Language]=translations;
    			}
    		}
    	}
    	
    	private static void SetCurrentLanguage()
    	{
    		if(s_config.autoDetectLanguage) {
	    		// The Unity enum's lower-cased name, such as "english", must match a file's
	    		// systemLanguage exactly. That file value is stored as-is, without lower-casing,
	    		// so it must itself be lower case to be found.
	    		string systemLanguage = Application.systemLanguage.ToString().ToLower();
	    		if(s_translationData.ContainsKey(systemLanguage)) {
	    			LOG.Info(string.Format("Translation found for current system language ({0})", systemLanguage));
	    			s_currentTranslationStrings = s_translationData[systemLanguage];
	    			return;
	    		} else {
	    			LOG.Warn(string.Format("There is no translation for current system language ({0}). Using default language ({1})", systemLanguage, s_config.defaultLanguage));
	    		}
    		}
    		
    		// If this lookup also fails, no table is set. Since Init does not retry, every later
    		// Translate call hits its assertion.
    		if(s_translationData.ContainsKey(s_config.defaultLanguage)) {
    			s_currentTranslationStrings=s_translationData[s_config.defaultLanguage];
    		} else {
    			LOG.Error("There is no translation for default language: "+s_config.defaultLanguage);
    		}
    	}
    }

    [Serializable]
    public class LocalizationConfig
    {
		/// <summary>
		/// These defaults apply when no config asset parses.
		/// </summary>
		public string defaultLanguage="english";
		public bool autoDetectLanguage=true;
		public string currencyFormat="${0:0,0.00}";
    }
    
    [Serializable]
    public class XmlLocalizedStrings
    {
		public string systemLanguage;
		public string locale;
		
		[XmlArrayItem("string", typeof(LocalizedString))]
		[XmlArray]
		public LocalizedString[] strings;
		
		[Serializable]
		public class LocalizedString
		{
			[XmlAttribute]
			public string id;
			[XmlText]
			public string value;
		}
    }
}
