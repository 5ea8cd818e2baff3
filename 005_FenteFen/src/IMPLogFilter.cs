#if MPDEBUG
using SM_Core;
#endif

namespace FenteFen {
    internal enum AssemblyIndexOrder {
        ZeroLevel = 0,
        FirstLevel = 1,
        SecondLevel = 2,
    }

    public interface IMPLogFilter
    {
        bool IsTrapCmdReceived(CmdDesc desc);
        bool IsTrapCmdSended(CmdDesc desc, CmdSendMode mode);
        bool IsTrapCmdSended(CmdDesc desc, int playerId);
        bool IsTrapCmdValidate(SM_Core.LogType logType, CmdDesc desc, string msg);
        bool IsTrapCmdExecute(SM_Core.LogType logType, CmdDesc desc, string msg);
    }
}
