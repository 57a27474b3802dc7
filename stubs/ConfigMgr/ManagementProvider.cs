// Stand-in for the site-management provider client library (namespace
// Microsoft.ConfigurationManagement.ManagementProvider): the result-object, connection and
// exception types with only the members the kit uses. The work behind them is done by the
// in-memory site in WqlQueryEngine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>Kind of value a property holds.</summary>
    public enum PropertyDataType
    {
        String,
        Integer,
        Boolean,
        StringArray,
        IntegerArray,
        Object,
        ObjectArray,
    }

    /// <summary>One property of a result object, read and written in the form the caller asks for.</summary>
    public interface IQueryPropertyItem
    {
        PropertyDataType DataType { get; }
        string StringValue { get; set; }
        int IntegerValue { get; set; }
        bool BooleanValue { get; set; }
        object ObjectValue { get; }
        object[] ObjectArrayValue { get; }
        string[] StringArrayValue { get; set; }
    }

    /// <summary>
    /// An instance, an embedded object, method parameters or a query result (which enumerates its rows).
    /// </summary>
    public interface IResultObject : IEnumerable, IDisposable, ICloneable
    {
        IQueryPropertyItem this[string propertyName] { get; }
        string ObjectClass { get; }
        Dictionary<string, string> PropertyList { get; }
        string[] PropertyNames { get; }
        IResultObject Properties { get; }
        bool AutoRefresh { get; set; }
        bool AutoCommit { get; set; }
        void Get();
        void Put();
        void Delete();
        List<IResultObject> GetArrayItems(string propertyName);
        void SetArrayItems(string propertyName, List<IResultObject> value);
        IResultObject GetSingleItem(string propertyName);
        void SetSingleItem(string propertyName, IResultObject value);
        IResultObject ExecuteMethod(string methodName, Dictionary<string, object> methodParameters);
    }

    /// <summary>Named values of a connection ("ServerName", "ConnectedSiteCode").</summary>
    public class SmsNamedValuesDictionary : Dictionary<string, object>
    {
    }

    public abstract class QueryProcessorBase
    {
        public abstract WqlQueryResultsObject ExecuteQuery(string query);
    }

    public abstract class ConnectionManagerBase
    {
        public SmsNamedValuesDictionary NamedValueDictionary { get; protected set; }
        public abstract QueryProcessorBase QueryProcessor { get; }
        public abstract bool Connect(string server);
        public abstract void Close();
        public abstract IResultObject CreateInstance(string objectClass);
        public abstract IResultObject CreateInstance(object existingObject);
        public abstract IResultObject CreateEmbeddedObjectInstance(string objectClass);
        public abstract IResultObject GetInstance(string objectPath);
        public abstract IResultObject ExecuteMethod(string methodClass, string methodName, Dictionary<string, object> methodParameters);
    }

    public class SmsException : Exception
    {
        public SmsException(string message) : base(message) { }

        public string Details => Message;
    }

    /// <summary>
    /// A failed provider call. ErrorCode is the WMI status (0x80041001 generic failure, 0x80041002
    /// not found, 0x80041017 invalid query); ExtendStatusErrorCode is the site's own code (13 = not
    /// a driver file, 0x40480715 = driver source missing, ...).
    /// </summary>
    public class SmsQueryException : SmsException
    {
        public SmsQueryException(string message, long extendStatusErrorCode = 0, uint errorCode = 0x80041001) : base(message)
        {
            ExtendStatusErrorCode = extendStatusErrorCode;
            ErrorCode = errorCode;
        }

        public long ExtendStatusErrorCode { get; }

        public uint ErrorCode { get; }
    }
}
