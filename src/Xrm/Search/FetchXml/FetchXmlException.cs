/*
 * Exception raised internally for FetchXml failures; only code inside this assembly can throw it
 * with a message.
 */
using System;
using System.Runtime.Serialization;

namespace Xrm.Search.FetchXml
{
    [Serializable]
    internal class FetchXmlException : Exception
    {
        /// <summary>
        /// Protected, so only derived exceptions can be created without a message.
        /// </summary>
        protected FetchXmlException()
        {
        }

        internal FetchXmlException(string message) : base(message)
        {
        }

        /// <summary>
        /// Lets the serializer rebuild the exception, together with its base state.
        /// </summary>
        protected FetchXmlException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
