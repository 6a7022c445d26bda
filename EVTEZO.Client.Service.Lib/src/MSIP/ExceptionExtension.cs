/*
 * Argument checks and exception helpers used by RetryHandler. UnwrapTargetInvocationException
 * strips reflection wrappers so the real failure is stored. PreserveStackTrace prepares that
 * stored exception before RetryHandler throws it again.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    public static class ExceptionExtension
    {
        internal static void ValidateNullArgument(this object parameter, string parameterName)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
        
        internal static Exception UnwrapTargetInvocationException(this Exception ex)
        {
            ValidateNullArgument(ex, "ex");

            // A TargetInvocationException that wraps another one around an IOException yields the
            // IOException. A wrapper whose InnerException is null is returned as it is.
            while (ex is TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            return ex;
        }

        internal static Exception PreserveStackTrace(this Exception ex)
        {
            ValidateNullArgument(ex, "ex");

            try
            {
                // Round-trips the exception's serialized state through ObjectManager fixups with a
                // cross-AppDomain context. Any failure is only logged at debug level, and the same
                // instance is returned either way.
                var context = new StreamingContext(StreamingContextStates.CrossAppDomain);
                var objectManager = new ObjectManager(null, context);
                var serializationInfo = new SerializationInfo(ex.GetType(), new FormatterConverter());

                ex.GetObjectData(serializationInfo, context);
                objectManager.RegisterObject(ex, 1, serializationInfo);
                objectManager.DoFixups();
            }
            catch (Exception preserveError)
            {
                Common.Logger.Instance.Debug(string.Format("Failed to preserve StackTrace for Exception:[{0}], ", preserveError.GetType()));
                Common.Logger.Instance.Debug(preserveError.Message);
                Common.Logger.Instance.Debug(preserveError.StackTrace);
            }
            return ex;
        }
    }
}
