/*
 * Uploads the shared log dump to a report server as an HTTP POST form. SendReport creates a
 * throwaway GameObject with a LogReport component, whose Awake reads the server path and shared
 * secret from config. SendReportHelper builds the form and starts a WWW request to an address
 * taken from the balancer's SSL pool. Update polls the request each frame and treats a response
 * equal to the secret as success. Any other outcome is reported as an error and drops that server
 * address from the pool. In either case the wrapped handlers then destroy the GameObject.
 */
using System;
using UnityEngine;
using ZennoNix;

using log4net;
using log4net.Config;
using IxleNor;
using IxleNor.Common;

public class LogReport : MonoBehaviour
{
    static readonly ILog LOG = LogManager.GetLogger(typeof(LogReport));

    private string m_server_path;
    private string m_server_addr;
    private string m_secret;
    private string m_subject;

    private Action<string> m_successHandler;
    private Action<string> m_errorHandler;
    /// <summary>
    /// Non-null only while a request is in flight; Update clears it, together with both handlers,
    /// once the request finishes or fails.
    /// </summary>
    private WWW m_www;

    public static void SendReport(string userID, Action<string> successHandler, Action<string> errorHandler)
    {
        SendReport(userID, null, successHandler, errorHandler);
    }

    public static void SendReport(string userID)
    {
        SendReport(userID, null, null, null);
    }

    public static void SendReport(string userID, string comment, Action<string> successHandler, Action<string> errorHandler)
    {        
        // Each report gets its own component. AddComponent runs Awake at once, so the config
        // values are loaded before SendReportHelper needs them.
        GameObject reportObject = new GameObject("LogReport");
        LogReport report = reportObject.AddComponent<LogReport>();

        report.SendReportHelper(userID, comment,
            (string result) =>
            {
                if (successHandler != null)
                {
                    successHandler(result);
                }
                // Destroying the GameObject after the caller's handler runs ends the component's
                // per-frame polling.
                Destroy(reportObject);
            },
            (string error) =>
            {
                if (errorHandler != null)
                {
                    errorHandler(error);
                }
                Destroy(reportObject);
            });        
    }
    
    void Awake()
    {
        ConfigReader configReader = new ConfigReader("_Configs/email_reports");
        m_server_path = configReader.GetValue("server_path");        
        m_secret = configReader.GetValue("secret");
    }

    void Update()
    {
        if (m_www != null)
        {
            if (m_www.isDone)
            {
                LOG.Debug("LogReport completed");
                // A finished request is checked in this order: transport error, then null or empty
                // body, then body equal to the secret, then any other body.
                if (m_www.error != null && !m_www.error.Equals(String.Empty))
                {
                    LOG.Warn("Network error during log reporting: " + m_www.error);
                    HandleError("Network error during log reporting: " + m_www.error);
                }
                else if (m_www.text == null || m_www.text.Equals(String.Empty))
                {
                    LOG.Warn("Network error during log reporting: result is null or empty");
                    HandleError("Network error during log reporting: result is null or empty");
                }
                else if (m_www.text.Equals(m_secret))
                {
                    LOG.Debug("LogReport completed successfully");
                    m_successHandler(m_subject);
                }
                else
                {
                    LOG.Debug("LogReport completed: " + m_www.text);
                    LOG.Warn("Invalid response has been received from the server.");
                    HandleError("Invalid response has been received from the server.");
                }
                m_www = null;
                m_successHandler = null;
                m_errorHandler = null;
            }
            else if (m_www.error != null && !m_www.error.Equals(String.Empty))
            {
                LOG.Debug("LogReport failed: " + m_www.error);
                HandleError(m_www.error);
                m_www = null;
                m_successHandler = null;
                m_errorHandler = null;
            }
        }
    }

    protected void SendReportHelper(string userID, string comment, Action<string> successHandler, Action<string> errorHandler)
    {
        // Only one report may run per component; SendReport creates a new component for each call.
        IxleNor.Debug.Assert(m_successHandler == null && m_errorHandler == null, "Previous calls to LogReport has not completed before the current call.");

        LOG.Debug("SendReport");
        m_successHandler = successHandler;
        m_errorHandler = errorHandler;        

        // Logs the managed heap size in whole megabytes through integer division; for example,
        // 52,428,800 bytes logs as 50.
        LOG.Warn("GC.GetTotalMemory: " + GC.GetTotalMemory(false)/(1024*1024));
        if(comment == null)
        {
            // The subject is the user id, an underscore and the UTC time in ISO format. When a
            // comment is given, the log body is prefixed by "Comment:", the comment and a "Log
            // output:" header.
            SendReportHelper(userID + "_" + DateTime.UtcNow.ToString(StringConverter.ISODateFormatter),
                MilerixLog.SharedMilerixLog().GetLogDump());
        }
        else
        {
            string commentStr = "Comment:\n" + comment + "\n\nLog output:\n";
            SendReportHelper(userID + "_" + DateTime.UtcNow.ToString(StringConverter.ISODateFormatter),
                commentStr + MilerixLog.SharedMilerixLog().GetLogDump());
        }            
    }

    private void SendReportHelper(string subject, string message)
    {
        LOG.Debug("SendReport begin.");
        WWWForm form = new WWWForm();
        m_subject = subject;
        form.AddField("subject", subject);            
        form.AddField("log", message);
        form.AddField("secret", m_secret);

        // Remembers which pool address was used so that HandleError can remove that same address
        // on failure.
        m_server_addr = Balancer.GetInstance().ApacheServerSSLPool.GetAddress();
        m_www = new WWW(m_server_addr + m_server_path, form);
    }
    
    private void HandleError(string error)
    {        
        // The address is dropped from the pool before the handler runs. When the call came through
        // SendReport, m_errorHandler is a non-null wrapper.
        Balancer.GetInstance().ApacheServerSSLPool.RemoveAddress(m_server_addr);
        m_errorHandler(error);
    }
}
