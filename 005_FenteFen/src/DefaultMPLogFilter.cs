/*
 * Log filter that answers true to every query, for received, sent, validate and execute events,
 * whatever the command, send mode, player id, log type or message; it keeps no state.
 */
namespace FenteFen
{
    using SM_Core;

    public class DefaultMPLogFilter : IMPLogFilter
    {
        public bool IsTrapCmdReceived(CmdDesc desc)
        {
            return true;
        }

        public bool IsTrapCmdSended(CmdDesc desc, CmdSendMode mode)
        {
            return true;
        }

        public bool IsTrapCmdSended(CmdDesc desc, int playerId)
        {
            return true;
        }

        public bool IsTrapCmdValidate(LogType logType, CmdDesc desc, string msg)
        {
            return true;
        }

        public bool IsTrapCmdExecute(LogType logType, CmdDesc desc, string msg)
        {
            return true;
        }
    }
}
