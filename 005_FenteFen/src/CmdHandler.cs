namespace FenteFen
{
    using System.Diagnostics;

    using SM_Core;

    /// <summary>
    /// Обрабатывает присланную команду. Описание:
    /// 1. Вызывается Validate и проверяется, нужно ли вызывать метод. Нельзя применять сложную логику в этом методе
    /// 2. Если Validate вернул true, то вызывается метод Execute. Здесь выполняется вся логика.
    /// </summary>
    public abstract class CmdHandlerBase
    {
        private CmdDesc m_desc;

        /// <summary>
        /// Returns true, if command can be handled.
        /// Must be thread-safe. Can be called from the network threads.
        /// </summary>
        public virtual bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Execute command.
        /// Must be thread-safe. Can be called from the network threads.
        /// </summary>
        public virtual void Execute()
        {
        }
        
        [Conditional("LOGGER_DEBUG_ENABLE")]
        [DebuggerStepThrough]
        public void LogExecute(string msg)
        {
            MPLogger.LogCmdExecute(m_desc, msg, LogType.DebugLog);
        }

        [DebuggerStepThrough]
        public void LogExecuteWarning(string msg)
        {
            MPLogger.LogCmdExecute(m_desc, msg, LogType.Warning);
        }

        [DebuggerStepThrough]
        public void LogExecuteError(string msg)
        {
            MPLogger.LogCmdExecute(m_desc, msg, LogType.Error);
        }

        [Conditional("LOGGER_DEBUG_ENABLE")]
        [DebuggerStepThrough]
        public void LogValidate(string msg)
        {
            MPLogger.LogCmdValidate(m_desc, msg, LogType.DebugLog);
        }

        [DebuggerStepThrough]
        public void LogValidateWarning(string msg)
        {
            MPLogger.LogCmdValidate(m_desc, msg, LogType.Warning);
        }

        [DebuggerStepThrough]
        public void LogValidateError(string msg)
        {
            MPLogger.LogCmdValidate(m_desc, msg, LogType.Error);
        }

        internal virtual void SetDesc(CmdDesc desc)
        {
            m_desc = desc;
        }

        public CmdDesc CmdDesc
        {
            get
            {
                return m_desc;
            }
        }
    }

    public class CmdHandler<T> : CmdHandlerBase where T : CmdDesc
    {
        protected T m_desc;

        internal override void SetDesc(CmdDesc desc)
        {
            base.SetDesc(desc);
            m_desc = (T)desc;
        }
    }
}
