/*
 * Exception that carries a HostError value and a free-text detail; its Message is built from both
 * of them on every read.
 */
using System;

namespace FenteFen
{
    public class HostErrorExeption : Exception
    {
        /// <summary>
        /// No message is passed to the base constructor; the Message override supplies the text
        /// instead.
        /// </summary>
        public HostErrorExeption(HostError error, string additionalInformation)
        {
            Error = error;
            AdditionalInformation = additionalInformation;
        }
        public override string Message
        {
            get
            {
                return string.Format("'HostErrorExeption. was thrown. Type of error is '{0}', subtype is {1}", Error, AdditionalInformation);
            }
        }


        public HostError Error { get; private set; }
        public string AdditionalInformation { get; private set; }
    }
}
