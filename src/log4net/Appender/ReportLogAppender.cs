/*
 * log4net appender that turns each logging event it receives into a log report upload through
 * LogReport. Before sending, it logs the current user profile as JSON through its own logger, or
 * notes that no profile is set. A profile flagged as a cheater sends nothing. The report is tagged
 * with the user id once the profile manager is initialized, and with "not_authorized" before that.
 */
using System;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using UnityEngine;
using log4net;

using IxleNor;
using ZennoNix.UserProfile;

namespace log4net.Appender
{
    public class ReportLogAppender : AppenderSkeleton
    {

        #region Constructors


        public ReportLogAppender()
        {
        }

        [Obsolete("Instead use the default constructor and set the Layout property")]
        public ReportLogAppender(ILayout layout)
            : this(layout, false)
        {
        }

        [Obsolete("Instead use the default constructor and set the Layout & Target properties")]
        public ReportLogAppender(ILayout layout, bool writeToErrorStream)
        {
            Layout = layout;
        }
         
        #endregion

        private static readonly ILog LOG = LogManager.GetLogger(typeof(ReportLogAppender));

        protected override void Append(LoggingEvent loggingEvent)
        {            
            if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile() != null) {
                try {
                    // Serialization failures are caught and logged, so they do not stop the report
                    // from being sent.
                    LOG.Info("The actual profile: " + ProfileDeserializer.GetInstance().SerializeProfile2JSON(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile()));
                }
                catch(System.Exception e) {
                    LOG.Info("The actual profile parsing failed: " + e);
                }
            } else {
                LOG.Info("The actual profile is not set");
            }
            // The cheater check comes after the profile dump, so the profile is logged even when
            // no report is sent.
            if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile() != null &&
                GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().IsCheater)
                return;

            LogReport.SendReport(GameObjectGameSingleton<UserProfileManager>.GetInstance().IsInitialized()
                                ? GameObjectGameSingleton<UserProfileManager>.GetInstance().GetUserID()
                                : "not_authorized");
        }

        #region Override implementation of AppenderSkeleton

        /// <summary>
        /// Returning true makes log4net require a Layout to be configured for this appender.
        /// </summary>
        protected override bool RequiresLayout
        {
            get { return true; }
        }


        #endregion

    }
}
