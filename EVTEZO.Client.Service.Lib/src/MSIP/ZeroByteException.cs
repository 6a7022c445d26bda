/*
 * Exception that carries the name of the file it concerns alongside its message.
 */
using System;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    public class ZeroByteException : Exception
    {
        public string FileName { get; }
        public ZeroByteException(string fileName, string message) : base(message)
        {
            FileName = fileName;
        }
    }
}
