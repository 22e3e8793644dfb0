using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Error of the PLC languages' cross-reference.
    /// </summary>
    public class IECPL_XRefException : Exception
    {
        public IECPL_XRefException(string message) : base(message)
        {
        }
    }
}
