/*
 * Defines an exception type whose three constructors pass nothing, a message, or a message plus
 * inner exception straight to Exception.
 */
using System;

namespace IXVEVO.Client.SccmCommon
{
  public class SccmCommonException : Exception
  {
    #region Constructors
    public SccmCommonException() : base() { }
    public SccmCommonException(String message) : base(message) { }
    /// <summary>
    /// The wrapped cause stays reachable through InnerException.
    /// </summary>
    public SccmCommonException(String message, Exception innerException) : base(message, innerException) { }
    #endregion
  }
}
