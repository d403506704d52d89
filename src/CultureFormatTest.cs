/*
 * Debug helpers for the thread culture. A culture name is persisted in PlayerPrefs under
 * "debugCulture", and InitDebugCulture applies it to the current thread at startup.
 * SetDebugCulture both applies and stores a new choice, and the stored value "off" means no
 * override is applied. Test sets a Portuguese culture, round-trips a fixed timestamp through every
 * specific culture, logs how parsing and printing behave, and then starts MainTimer.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using log4net;

public class CultureFormatTest
{
    static readonly ILog LOG = LogManager.GetLogger(typeof(CultureFormatTest));
    
    public const string DEBUG_CULTURE_KEY = "debugCulture";
    public const string DEBUG_CULTURE_OFF = "off";
    
    public static void ShowCurrentCulture() {
        UnityEngine.Debug.Log(System.String.Format("Culture of {0} in application domain {1}: {2}", Thread.CurrentThread.Name, System.AppDomain.CurrentDomain.FriendlyName, CultureInfo.CurrentCulture.Name));      
    }
    
    public static string GetDebugCulture()
    {
        // Returns "off" when nothing has been stored yet, so no override is applied until one is
        // chosen.
        return PlayerPrefs.GetString(DEBUG_CULTURE_KEY, DEBUG_CULTURE_OFF);
    }
    
    public static bool SetDebugCulture(string culture)
    {
        bool retval = true;
        LOG.InfoFormat("Setting debug culture to {0}", culture);

        // Storing "off" only records the choice; the culture already set on the thread is left as
        // it is.
        if (culture == DEBUG_CULTURE_OFF) {
            PlayerPrefs.SetString(DEBUG_CULTURE_KEY, culture);
        } else {
            try {
                // CreateSpecificCulture throws on a name it does not know, so the key is written
                // only after the call succeeds. A bad name leaves the stored choice unchanged and
                // makes the method return false.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
                PlayerPrefs.SetString(DEBUG_CULTURE_KEY, culture);
            } catch (Exception e)
            {
                LOG.ErrorFormat("Can not set culture to {0}: {1}", culture, e);
                retval = false;
            }
        }

        ShowCurrentCulture();
        return retval;
    }
    
    public static void InitDebugCulture()
    {
        ShowCurrentCulture();
        string requestedCulture = GetDebugCulture();
        if (requestedCulture == DEBUG_CULTURE_OFF) {
            LOG.Info("Debug culture is off");
            return;
        }

        SetDebugCulture(requestedCulture);
    }

    public static void Test()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("pt-PT");  
        ShowCurrentCulture();
        
        UnityEngine.Debug.Log("System language = " + Application.systemLanguage);
        
        string format = "yyyy-MM-ddTHH:mm:ss";
        string date = "2013-04-20T22:03:58";

        CultureInfo[] cultureInfos = CultureInfo.GetCultures(CultureTypes.SpecificCultures |
                                                        CultureTypes.NeutralCultures |
                                                        CultureTypes.InstalledWin32Cultures);

        foreach (var culture in cultureInfos) {
            // Only specific cultures are checked. The fixed string is parsed with the loop
            // culture, printed back in the same format with the thread's culture (pt-PT here), and
            // parsed again with the loop culture. Both parsed dates are then logged in the loop
            // culture's own format.
            if (!culture.IsNeutralCulture) {
                DateTime date1 = DateTime.ParseExact(date, format, culture);
                string date1str = date1.ToString(format);
                DateTime date2 = DateTime.ParseExact(date1str, format, culture);

                UnityEngine.Debug.Log(String.Format("Culture: {0} String: {1} Date1Culture: {2} Date1String: {3} Date2Culture: {4}", 
                                                              culture, date, 
                                                              date1.ToString(culture), date1str, 
                                                              date2.ToString(culture)));
            }
        }

        // Starts MainTimer from the current UTC time once the culture results have been logged.
        MainTimer.InitTimer(DateTime.UtcNow);
    }
}
