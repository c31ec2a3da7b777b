/*
 * The logging calls the program makes; Logger in LogManager satisfies them through log4net's
 * LogImpl methods.
 */
using System;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.LogWrapper
{
    public interface ILog
    {
        void Debug(object message);
        void Warn(object message, Exception exception);
        void WarnFormat(string format, params object[] args);
        void Error(object message, Exception exception);
    }
}
