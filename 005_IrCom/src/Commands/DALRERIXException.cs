/*
 * An exception type that carries a message and, optionally, the inner exception that caused it.
 */
using System;

namespace IrCom.Commands
{
    public class DALRERIXException : Exception
    {
        public DALRERIXException(string message) : base(message)
        {

        }

        public DALRERIXException(string message, Exception innerException) : base(message, innerException)
        {
            
        }
    }
}
