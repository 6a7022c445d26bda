/*
 * Listens on an inbound named pipe for one text message per client connection and turns each
 * message into one of seven events. Start opens the first server instance and begins an
 * asynchronous wait. WaitForConnectionCallBack reads the whole message, splits it on '|' and
 * raises the matching event, then closes that instance and opens a new one, so connections are
 * served one after another in a chain. The volatile _isRunning flag stops Start from opening a
 * second chain and tells the callback whether to carry on. Events are raised on the thread running
 * the callback, not on the caller of Start.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Diagnostics;
using System.Security.Principal;
using System.Reflection;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;

namespace EVTEZO.Client.App.UI.UIControls
{
    class ProgressPipeServer
    {
        /// <summary>
        /// Defaults to the running assembly's simple name; clients have to connect with the same
        /// name.
        /// </summary>
        public string PipeName { get; set; } = Assembly.GetExecutingAssembly().GetName().Name;

        public ProgressPipeServer() : this(null) { }
        /// <summary>
        /// A null or empty name keeps the default pipe name.
        /// </summary>
        public ProgressPipeServer(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                PipeName = name;
            }
        }

        /// <summary>
        /// Set by Start and cleared by the callback's error path; volatile so the callback thread
        /// sees the latest value.
        /// </summary>
        volatile bool _isRunning;

        public event EventHandler<ProgressStartedEventArgs> ProgressStarted;
        public event EventHandler<ProgressScannedEventArgs> ProgressScanned;
        public event EventHandler ProgressEnded;
        public event EventHandler<ProgressNotifiedEventArgs> ProgressNotified;
        public event EventHandler<ProgressErrorEventArgs> ProgressErrorOccurred;
        public event EventHandler ProgressSleep;
        public event EventHandler ProgressStopping;

        /// <summary>
        /// AsyncState carries the server instance this wait was begun on, so each callback closes
        /// exactly the instance it served.
        /// </summary>
        private void WaitForConnectionCallBack(IAsyncResult result)
        {
            Logger.Instance.Debug($"ProgressPipeServer::RecursivePipe() - IsRunning: {_isRunning}");
            NamedPipeServerStream pipeServer = (NamedPipeServerStream)result.AsyncState;

            if (_isRunning)
            {
                try
                {
                    pipeServer.EndWaitForConnection(result);

                    // Reads until the sender closes its end, so a message of any length arrives
                    // whole, however many chunks the pipe delivers it in.
                    var msgString = new StreamReader(pipeServer, Encoding.UTF8).ReadToEnd();
                    var msgArray = msgString.TrimEnd('\0').Split('|');
                    Logger.Instance.Debug(msgString);

                    // Messages with fewer than three fields raise nothing but still close and
                    // rearm, so a bare "END-PROC" is ignored while "END-PROC||" is handled.
                    if (msgArray.Length >= 3)
                    {
                        // Numeric first and second fields win over every keyword check:
                        // "10|3|a.txt" raises ProgressNotified with total 10, processed 3 and data
                        // "a.txt".
                        if (int.TryParse(msgArray[0], out int totalCount) && int.TryParse(msgArray[1], out int processedCount))
                        {
                            ProgressNotified?.Invoke(this, new ProgressNotifiedEventArgs(totalCount, processedCount, msgArray[2]));
                        }
                        else if (
                            msgArray[0].Equals("BEGIN-PROC") &&
                            Enum.TryParse(msgArray[1], true, out ScanType scanType) &&
                            DateTime.TryParseExact(msgArray[2], "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime scanStartDate)
                        )
                        {
                            // The third field must be exactly in yyyyMMddHHmmss form, and the scan
                            // type may be a ScanType name in any case or a number. A fourth field,
                            // if present, becomes the custom scan path. A BEGIN-PROC that fails
                            // either parse falls through and raises nothing.
                            ProgressStarted?.Invoke(this, new ProgressStartedEventArgs(scanType, scanStartDate, msgArray.Length > 3 ? msgArray[3] : null));
                        }
                        else if (msgArray[0].Equals("SCAN-PROC"))
                        {
                            // The count is passed on as text, without parsing.
                            ProgressScanned?.Invoke(this, new ProgressScannedEventArgs(msgArray[1]));
                        }
                        else if (msgArray[0].Equals("END-PROC"))
                        {
                            // Raised with null event args, as are sleep and stop.
                            ProgressEnded?.Invoke(this, null);
                        }
                        else if (msgArray[0].Equals("ERROR-PROC"))
                        {
                            // A bad Base64 field throws, landing in the catch, which drops the
                            // message.
                            var msg = Encoding.UTF8.GetString(Convert.FromBase64String(msgArray[1] ?? ""));
                            ProgressErrorOccurred?.Invoke(this, new ProgressErrorEventArgs(msg));
                        }
                        else if (msgArray[0].Equals("SLEEP-PROC"))
                        {
                            ProgressSleep?.Invoke(this, null);
                        }
                        else if (msgArray[0].Equals("STOP-PROC"))
                        {
                            ProgressStopping?.Invoke(this, null);
                        }
                    }

                    // Each instance serves one connection; closing it disconnects the client
                    // before a fresh instance takes the next one.
                    pipeServer.Close();
                    pipeServer = null;

                    //RecursivePipe
                    pipeServer = new NamedPipeServerStream(PipeName, PipeDirection.In, 50,
                            PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

                    // The new wait completes into this same callback, which keeps the chain going.
                    pipeServer.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), pipeServer);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ex);
                    // Any failure, including a malformed message or an event handler throwing, loses
                    // only this message: the instance is closed and Start opens a fresh one.
                    _isRunning = false;

                    if (pipeServer != null)
                    {
                        pipeServer.Close();
                    }

                    pipeServer = null;
                    // Start gets past its guard because the flag was just cleared, and opens a
                    // fresh instance.
                    Start();
                }
            }
            else
            {
                try
                {
                    // With _isRunning false, the instance is closed without reading and no new
                    // wait begins, which ends the chain.
                    if (pipeServer != null)
                    {
                        pipeServer.Close();
                    }

                    pipeServer = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns at once without blocking; a call while the chain is running does nothing.
        /// </summary>
        public void Start()
        {
            Logger.Instance.Debug("ProgressPipeServer::Start()");
            Logger.Instance.Debug($"Get ProgressPipeServer::IsRunning: {_isRunning}");

            //One server only
            if (!_isRunning)
            {
                _isRunning = true;
                Logger.Instance.Debug($"Set ProgressPipeServer::IsRunning: {_isRunning}");

                // Allows up to 50 instances under this name, but the chain normally keeps one
                // waiting at a time.
                NamedPipeServerStream pipeServer = new NamedPipeServerStream(PipeName, PipeDirection.In, 50,
                                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

                pipeServer.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), pipeServer);
            }

        }
    }
}
