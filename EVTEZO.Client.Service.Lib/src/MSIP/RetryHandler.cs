using System;
using System.Threading;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    /// <summary>
    /// Retries a delegate while Filter accepts the exception thrown. By default only the SDK's
    /// NetworkException qualifies, and any other exception propagates at once.
    /// </summary>
    class RetryHandler
    {
        public delegate bool ExceptionFilter(Exception ex);

        /// <summary>
        /// Seeded so that a handler whose attempts were all cut off by the timeout still throws
        /// something meaningful.
        /// </summary>
        private Exception _exception = new InvalidOperationException("Not executed yet");

        /// <summary>
        /// Gets or sets the number of attempts for executing a delegate.
        /// </summary>
        /// <remarks>
        /// Default is 3
        /// </remarks>
        public int RetryCount { get; set; } = 3;

        /// <summary>
        /// Gets or sets the timeout for retrying execution.
        /// </summary>
        /// <remarks>
        /// If execution is taking longer than the "timeout" value, additional retry operation is not performed 
        /// </remarks>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Gets or sets the time to wait between attempts.
        /// </summary>
        /// <remarks>
        /// Default is 500 milliseconds
        /// </remarks>
        public TimeSpan SleepTime { get; set; } = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Specifies a method to be executed when an exception occurs during execution
        /// </summary>
        /// <remarks>
        /// Filter is specified as a parameter of a delegate, usually by the caller to avoid retrying with a exception he doesn't want
        /// </remarks>
        public ExceptionFilter Filter = ex => ex is Microsoft.InformationProtection.Exceptions.NetworkException;


        /// <summary>
        ///  Initializes a new instance of the <see cref="RetryHandler"/> class with no parameters
        /// </summary>
        public RetryHandler()
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="RetryHandler"/> class with retry count
        /// </summary>
        /// <param name="retryCount">Number of retry attempts for executing specifed delegate</param>
        public RetryHandler(int retryCount)
        {
            RetryCount = retryCount;
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="RetryHandler"/> class with a timeout for retrying execution
        /// </summary>
        /// <remarks>
        /// If execution is taking longer than the "timeout" value, additional retry operation is not performed 
        /// </remarks>
        /// <param name="timeout">Timeout value for retrying execution</param>
        public RetryHandler(TimeSpan timeout)
        {
            Timeout = timeout;
        }

        /// <summary>
        /// Executes specifed delegate and If an exception occurs, a specifed exception filter runs on the exception.
        /// </summary>
        /// <remarks>
        /// If specified exception filter processes the exception, execution will be retried until timeout is reached.
        /// </remarks>
        /// <param name="action">Delegate to be executed</param>
        public void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// Executes specifed delegate and If an exception occurs, a specifed exception filter runs on the exception.
        /// </summary>
        /// <remarks>
        /// If specified exception filter processes the exception, execution will be retried until timeout is reached.
        /// </remarks>
        /// <param name="func">Delegate to be executed</param>
        public T Invoke<T>(Func<T> func)
        {
            func.ValidateNullArgument("func");

            Common.Logger.Instance.Debug($"Start, Task:'{func.Method.Name}', Timeout:'{Timeout}', RetryCount:'{RetryCount}', SleepTime:'{SleepTime}'");
            var start = DateTime.Now;

            try
            {
                // With RetryCount 3 and SleepTime 500 ms, a call that keeps failing gives three
                // attempts and about 1.5 s of sleep, including a sleep after the final failure.
                // With RetryCount 0 or less, func never runs and the seed exception is thrown.
                for (var i = 0; i < RetryCount; i++)
                {
                    // The timeout is checked only before an attempt, so a long-running attempt is
                    // never interrupted.
                    HandleTimeout(start);
                    try
                    {
                        return func();
                    }
                    catch (Exception ex) when (Filter(ex))
                    {
                        // Only the last filtered failure is kept and rethrown.
                        _exception = ex.UnwrapTargetInvocationException();
                    }
                    catch (TimeoutException ex)
                    {
                        // A timeout thrown by the delegate itself is its failure, not the retry
                        // deadline that the catch below is for.
                        _exception = ex;
                        break;
                    }
                    Thread.Sleep(SleepTime);
                }
            }
            catch (TimeoutException)
            {
                // fall through
            }
            // Reached after the attempts run out, the delegate times out or the timeout stops them.
            // _exception is the last failure, or the seed when no attempt ran.
            throw HandleException(start, func.Method.Name);
        }

        #region static method

        /// <summary>
        /// Executes specifed delegate and If an exception occurs, a specifed exception filter runs on the exception.
        /// </summary>
        /// <remarks>
        /// If specified exception filter processes the exception, execution will be retried until timeout is reached.
        /// </remarks>
        /// <param name="timeout">Timeout value for retrying execution</param>
        /// <param name="action">Delegate to be executed</param>
        public static void Invoke(TimeSpan timeout, Action action)
        {
            new RetryHandler(timeout).Invoke(action);
        }

        /// <summary>
        /// Executes specifed delegate and If an exception occurs, a specifed exception filter runs on the exception.
        /// </summary>
        /// <remarks>
        /// If specified exception filter processes the exception, execution will be retried until timeout is reached.
        /// </remarks>
        /// <typeparam name="T">The type to be returned</typeparam>
        /// <param name="timeout">Timeout value for retrying execution</param>
        /// <param name="func">Delegate to be executed</param>
        public static T Invoke<T>(TimeSpan timeout, Func<T> func)
        {
            return new RetryHandler(timeout).Invoke(func);
        }

        #endregion

        #region private method

        private void HandleTimeout(DateTime start)
        {
            if (DateTime.Now - start >= Timeout)
            {
                throw new TimeoutException();
            }
        }

        private Exception HandleException(DateTime start, string functionName)
        {
            if (_exception == null)
            {
                throw new TimeoutException($"Failed retrying {functionName}, Time: {DateTime.Now.Subtract(start)}");
            }
            var ex = _exception.PreserveStackTrace();
            ex.Source = "RetryHandler";
            return ex;
        }
        #endregion
    }
}
