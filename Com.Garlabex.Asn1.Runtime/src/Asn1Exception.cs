using System;

namespace Com.Garlabex.Asn1.Runtime
{
    /// 
    /// This class defines a run-time exception that can be
    /// thrown while encoding or decoding an ASN.1 message.
    /// 
    [Serializable()]
    public class Asn1Exception : Exception
    {
        /// 
        /// Constructor for run-time exceptions.
        /// @param message A string that identifies the exception.
        /// 
        public Asn1Exception(System.String message) : base(message)
        {
            // No need to do anything else for simple exception class
        }

        /// 
        /// Constructor for run-time encode/decode errors
        /// @param buffer the decode buffer
        /// @param message Reason why the exception was thrown
        /// 
        public Asn1Exception(Asn1DecodeBuffer buffer, System.String message)
            : base("ASN.1 Decode error @ offset " + buffer.ByteCount + ":\n" + message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as InnerException so the original cause is not lost.
        /// </summary>
        public Asn1Exception(System.String message, Exception innerException)
            : base(message, innerException)
        {
            // No need to do anything else for simple exception class
        }


        /// 
        /// Provides compatibility with C# exception system.
        /// @return The detail message for the exception.
        /// 
        public System.String GetMessage()
        {
            // Returns the same text as Message, including any decode-offset prefix.
            return base.Message;
        }
    }
}
