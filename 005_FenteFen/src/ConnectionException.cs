namespace FenteFen
{
#if !UNITY_WEBGL &&!PLAY_FAB
    using System;
#endif

    public class ConnectionException : Exception
    {
        public ConnectionException(string message)
            : base(message)
        {
        }
    }
}
