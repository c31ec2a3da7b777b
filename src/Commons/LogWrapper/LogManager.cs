/*
 * Callers get loggers typed as ILog, so they call log4net's LogImpl methods without naming any
 * log4net type.
 */
using System;
using log4net.Core;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.LogWrapper
{
    /// <summary>
    /// Hands each logger on to log4net.
    /// </summary>
    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new Logger(log4net.LogManager.GetLogger(type).Logger);
        }

        /// <summary>
        /// LogImpl already has methods matching every ILog member, so this empty class implements
        /// the interface as it stands.
        /// </summary>
        private class Logger : LogImpl, ILog
        {
            public Logger(ILogger logger) : base(logger)
            {
            }
        }
    }
}
