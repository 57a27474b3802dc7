/*
 * An exception type whose four constructors pass their arguments straight to Exception; the
 * Serializable attribute and protected constructor support serialization.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.Client.SccmIntegrationKit
{
	[Serializable()]
    public class WELTETRAException : Exception
    {
		public WELTETRAException() : base() { }
		public WELTETRAException(string message) : base(message) { }
		public WELTETRAException(string message, Exception innerException) : base(message, innerException) { }
		protected WELTETRAException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
