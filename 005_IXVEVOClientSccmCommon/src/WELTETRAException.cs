using System;
using System.Runtime.Serialization;

namespace IXVEVO.Client.SccmCommon {
    /// <summary>
    /// WELTETRAException wraps common CIK exceptions
    /// </summary>
    [Serializable()]
    public class WELTETRAException : Exception {

        /// <summary>
        /// Constructor
        /// </summary>
        public WELTETRAException() {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Error message</param>
        public WELTETRAException(String message)
            : base(message) {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Eror message</param>
        /// <param name="innerException">Wrap inner Exception</param>
        public WELTETRAException(String message, Exception innerException) 
            : base(message, innerException) {
        }

        /// <summary>
        /// Constructor used when the exception is deserialized
        /// </summary>
        protected WELTETRAException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
