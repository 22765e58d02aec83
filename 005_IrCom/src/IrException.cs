using System;
using System.Linq;

namespace IrCom
{
    /// <summary>
    /// Exceptions from IrCom
    /// </summary>
    public class IrException : System.Exception
    {
        /// <summary>
        /// c-tor
        /// </summary>
        /// <param name="message">Error message</param>
        public IrException(string message) : base(message)
        { }

        /// <summary>
        /// c'tor
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="innerException">Previous exceptions</param>
        public IrException(string message, System.Exception innerException) : base(message, innerException)
        { }
    }
}
