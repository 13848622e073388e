using System;

namespace Quaneno.Util
{
    /// <summary>
    /// An exception that carries a result or error code of type T, and the values a message for
    /// that code is built from. The message is that of the inner exception when there is one,
    /// else the code's name.
    /// </summary>
    public class FaultException<T> : Exception
    {
        public FaultException(T code)
            : this(code, (Exception)null)
        {
        }

        public FaultException(T code, params object[] parameter)
            : this(code, null, parameter)
        {
        }

        /// <summary>
        /// A new fault with the code and values of the given one, which becomes its inner
        /// exception.
        /// </summary>
        public FaultException(FaultException<T> fault)
            : this(fault.Code, fault, fault.Parameter)
        {
        }

        public FaultException(T code, Exception innerException, params object[] parameter)
            : base(innerException != null ? innerException.Message : Convert.ToString(code), innerException)
        {
            Code = code;
            Parameter = parameter ?? new object[0];
        }

        /// <summary>
        /// The code the fault reports.
        /// </summary>
        public T Code { get; }

        /// <summary>
        /// The values for the code's message, e.g. a file name; empty when none were given.
        /// </summary>
        public object[] Parameter { get; }
    }
}
