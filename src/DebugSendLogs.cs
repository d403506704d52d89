/*
 * Draws an in-game button that opens a comment window and sends the client log, with that comment,
 * as a report, then shows the returned id or the error. Three flags decide what OnGUI draws each
 * frame: the comment window, a sending notice, the result, or else the button. PerformSendLogs
 * moves the flags from the window to sending, and its callbacks move them on to the result, which
 * the OK button clears. In the editor the window can also write the log dump to a temporary file
 * and open it.
 */
using UnityEngine;
/// <summary>
/// This addition provides an opportunity to send logs from client to server for users
/// </summary>
public class DebugSendLogs : MonoBehaviour {
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(DebugSendLogs));
    /// <summary>
    /// Read only in Start: when false, the component disables itself outside debug builds, so no
    /// button is ever drawn.
    /// </summary>
    public bool enabledInRelease = false;

    void Start() {
        // A disabled MonoBehaviour receives no OnGUI calls, which turns the whole feature off.
        if (!Debug.isDebugBuild && !enabledInRelease) {
            enabled = false;
        }
    }

    public Vector2 buttonPosition = new Vector2(1, 38);
    public Rect windowRect = new Rect(95, 40, 290, 200);

    bool m_showSendLogs = false;
    bool m_showSending = false;
    bool m_showResult = false;

    string m_logMessage = string.Empty;
    Vector2 m_scrollPos = Vector2.zero;
    string m_result = string.Empty;

    /// <summary>
    /// The else-if chain draws at most one panel per frame, checking the flags in this order; the
    /// button appears only when all three flags are false.
    /// </summary>
    void OnGUI() {
        if (m_showSendLogs) {
            DrawSendLogsWindow();
        } else if(m_showSending) {
            DrawSending();
        } else if(m_showResult) {
            DrawResult();
        } else if (GUI.Button(new Rect(buttonPosition.x, buttonPosition.y, 90, 20), "Send Logs")) {
            BeginSendLogs();
        }
    }

    void BeginSendLogs() {
        m_showSendLogs = true;

        m_logMessage = string.Empty;
    }

    void DrawSendLogsWindow() {
        GUILayout.BeginArea(windowRect);
        GUILayout.BeginVertical();
        GUILayout.Label("Comment: ");
        m_scrollPos = GUILayout.BeginScrollView(m_scrollPos);
        m_logMessage = GUILayout.TextArea(m_logMessage);
        GUILayout.EndScrollView();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Send")) {
            // PerformSendLogs sets the sending flag before the window flag is cleared here, so the
            // next frame goes straight to the sending notice.
            PerformSendLogs(m_logMessage);
            m_showSendLogs = false;
        }
        if (GUILayout.Button("Cancel")) {
            m_logMessage = string.Empty;
            m_showSendLogs = false;
        }
        GUILayout.EndHorizontal();
        // The dump button is offered only when running inside the editor.
        if (Application.isEditor) {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Dump and open")) {
                m_logMessage = string.Empty;
                m_showSendLogs = false;
                DumpLogs();
            }
            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    void DrawSending() {
        GUILayout.BeginArea(windowRect);
        GUILayout.BeginVertical();
        GUILayout.Label("Sending...");
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    void DrawResult() {
        GUILayout.BeginArea(windowRect);
        GUILayout.BeginVertical();
        GUILayout.TextArea("Result: " + m_result);
        if (GUILayout.Button("OK")) {
            m_showResult = false;
        }

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    void PerformSendLogs(string comment) {
        m_showSending = true;
        // A user whose profile manager is not initialized is reported under the fixed id
        // not_authorized. Either callback ends the sending state and opens the result panel, with
        // the report id on success or the error text on failure.
        LogReport.SendReport(!GameObjectGameSingleton<UserProfileManager>.GetInstance().IsInitialized() ? "not_authorized" : GameObjectGameSingleton<UserProfileManager>.GetInstance().GetUserID(),
                "(Sent manually with Send Logs button)\n" + comment,
                (subject) => {
                    m_showSending = false;
                    m_showResult = true;
                    m_result = "OK\nid:\n" + subject;
                },
                (error) => {
                    m_showSending = false;
                    m_showResult = true;
                    m_result = error;
                });
    }

    void DumpLogs() {
        // The file goes into the system temp folder and is named from the current local time plus
        // .txt.
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.DateTime.Now.ToString("yyyyMMddhhss") + ".txt");
        LOG.Info("Dumping logs to " + path);
        System.IO.File.WriteAllText(path, MilerixLog.SharedMilerixLog().GetLogDump());
        Application.OpenURL("file://" + path);
    }
}
