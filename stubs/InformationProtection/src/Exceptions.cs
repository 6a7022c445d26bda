/*
 * Declares SDK exceptions carrying only a message; NoPermissionsException is caught as
 * AccessDeniedException.
 */
using System;

namespace Microsoft.InformationProtection.Exceptions
{
    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
    }

    public class AccessDeniedException : Exception
    {
        public AccessDeniedException(string message) : base(message) { }
    }

    public class NoPermissionsException : AccessDeniedException
    {
        public NoPermissionsException(string message) : base(message) { }
    }

    public class AdhocProtectionRequiredException : Exception
    {
        public AdhocProtectionRequiredException(string message) : base(message) { }
    }

    public class LabelNotFoundException : Exception
    {
        public LabelNotFoundException(string message) : base(message) { }
    }
}
