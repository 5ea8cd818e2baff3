/*
 * Static logging helpers for commands that are received, sent, validated and executed. Every
 * helper asks the optional Filter first and stays silent when the filter traps the command. Each
 * helper also catches exceptions thrown while formatting the entry, such as from the command's
 * ToString, and logs an error instead of throwing.
 */
using System;
using System.Diagnostics;
using SM_Core;

namespace FenteFen
{
    public static class MPLogger
    {
        /// <summary>
        /// This layer name tags every entry written here.
        /// </summary>
        public const string LogLayer = "MPLogger";

        /// <summary>
        /// Leave this null to log everything. If it is set, an IsTrap method returning true
        /// suppresses that single entry.
        /// </summary>
        public static IMPLogFilter Filter { get; set; }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed at compile time
        /// unless LOGGER_DEBUG_ENABLE is defined where the call is made.
        /// </summary>
        [Conditional("LOGGER_DEBUG_ENABLE")]
        [DebuggerStepThrough]
        public static void LogCmdReceived(CmdDesc desc)
        {
            if (Filter != null && Filter.IsTrapCmdReceived(desc)) return;

            try
            {
                Logger.Log(LogLayer, string.Format("[{0}:{1}] Received from {2}. Content:\n{3}", desc.GetType().Name, desc.AssembleType, desc.From, desc));
            }
            catch (Exception ex)
            {
                Logger.LogError(LogLayer, "Exception while LogCmdReceived " + desc.GetType().Name + ":" + desc.AssembleType + " .Exception is " + ex);
            }
        }

        /// <summary>
        /// This is conditional like LogCmdReceived. The entry names the send mode as the target.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional("LOGGER_DEBUG_ENABLE")]
        public static void LogCmdSended(CmdDesc desc, CmdSendMode mode)
        {
            if (Filter != null && Filter.IsTrapCmdSended(desc, mode)) return;

            try
            {
                Logger.Log(LogLayer, string.Format("[{0}:{1}] Sended to {2}. Content:\n{3}", desc.GetType().Name, desc.AssembleType, mode, desc));
            }
            catch (Exception ex)
            {
                Logger.LogError(LogLayer, "Exception while LogCmdSended " + desc.GetType().Name + ":" + desc.AssembleType + " .Exception is " + ex);
            }
        }

        /// <summary>
        /// This overload names the numeric player id as the target instead of a send mode.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional("LOGGER_DEBUG_ENABLE")]
        public static void LogCmdSended(CmdDesc desc, Int32 playerId)
        {
            if (Filter != null && Filter.IsTrapCmdSended(desc, playerId)) return;

            try
            {
                Logger.Log(LogLayer, string.Format("[{0}:{1}] Sended to {2}. Content:\n{3}", desc.GetType().Name, desc.AssembleType, playerId, desc));
            }
            catch (Exception ex)
            {
                Logger.LogError(LogLayer, "Exception while LogCmdSended " + desc.GetType().Name + ":" + desc.AssembleType + " .Exception is " + ex);
            }
        }

        /// <summary>
        /// This method has no Conditional attribute, so it always runs. The log level comes from
        /// logType, which defaults to the enum's zero value.
        /// </summary>
        [DebuggerStepThrough]
        internal static void LogCmdValidate(CmdDesc desc, string msg, LogType logType = default(LogType))
        {
            if(Filter != null && Filter.IsTrapCmdValidate(logType,desc,msg)) return;

            try
            {
                Logger.Log(LogLayer, string.Format("[{0}] Validate. {1}. Content:\n{2}",desc.GetType().Name,msg,desc), logType);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogLayer, "Exception while LogCmdValidate " + desc.GetType().Name + ":" + desc.AssembleType + " .Exception is " + ex);
            }
        }

        /// <summary>
        /// This works the same as LogCmdValidate but with an "Execute" entry and the
        /// IsTrapCmdExecute filter check.
        /// </summary>
        [DebuggerStepThrough]
        internal static void LogCmdExecute(CmdDesc desc, string msg, LogType logType = default(LogType))
        {
            if (Filter != null && Filter.IsTrapCmdExecute(logType, desc, msg)) return;

            try
            {
                Logger.Log(LogLayer, string.Format("[{0}] Execute. {1}. Content:\n{2}", desc.GetType().Name, msg, desc), logType);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogLayer, "Exception while LogCmdExecute " + desc.GetType().Name + ":" + desc.AssembleType + " .Exception is " + ex);
            }
        }
    }
}
