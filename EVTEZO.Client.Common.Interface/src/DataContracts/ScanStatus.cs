/*
 * Tracks scanner state and reports progress over a named pipe. Each Notify method builds a
 * pipe-separated message; SendMessage opens a fresh client per message, connects and writes
 * asynchronously, and AsyncSend completes and closes it. Sending happens only while
 * IsPipeServerReady is true, and a failed connect or write clears it, so later notifications are
 * dropped.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.IO.Pipes;
using System.Globalization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class ScanStatus
    {
        [DataMember]
        public int RunningState { get; set; }

        [DataMember]
        public ScanType ScanType { get; set; }

        [DataMember]
        public DateTime ScanStartDate { get; set; }

        [DataMember]
        public string CustomScanPath { get; set; }

        /// <summary>
        /// Has no DataMember, so it is not serialized and a deserialized copy has it false.
        /// </summary>
        public bool IsPipeServerReady { get; set; } = false;

        [IgnoreDataMember]
        public bool StopRequested
        {
            // RunningState 3 is the value counted as a stop request.
            get => RunningState == 3;
        }

        public void NotifyProgress(int totalCount, int processedCount, string filePath)
        {
            // For example totalCount 10, processedCount 3 and path p send "10|3|p".
            SendMessage($"{totalCount}|{processedCount}|{filePath}");
        }

        public void NotifyStartProgress()
        {
            // The date goes out as 14 digits, year through second, in the invariant culture, and
            // ScanType as its enum name such as FullScan.
            SendMessage($"BEGIN-PROC|{ScanType}|{ScanStartDate.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)}");
        }

        public void NotifyScanned(int count)
        {
            SendMessage($"SCAN-PROC|{count}|");
        }

        public void NotifyEndProgress()
        {
            SendMessage($"END-PROC||");
        }

        public void NotifyErrorProgress(string errorMessage) // must be encodeing with base64
        {
            // Base64 text contains no '|', so a message holding that character cannot split the
            // field.
            SendMessage($"ERROR-PROC|" + Convert.ToBase64String(Encoding.UTF8.GetBytes(errorMessage)) + "|");
        }

        public void NotifyCallbackSleep()
        {
            SendMessage($"SLEEP-PROC||");
        }

        public void NotifyStopping()
        {
            SendMessage($"STOP-PROC||");
        }

        private void SendMessage(string message)
        {
            if (IsPipeServerReady)
            {
                NamedPipeClientStream client = new NamedPipeClientStream(
                    ".",
                    "EVTEZO.Client.App.UI",
                    PipeDirection.Out,
                    PipeOptions.Asynchronous);

                try
                {
                    if (!client.IsConnected) client.Connect(1000); // timeout : 1000ms

                    byte[] buffer = Encoding.UTF8.GetBytes(message);

                    // The client is passed as state so AsyncSend can end the write and dispose it;
                    // SendMessage returns before the write completes.
                    client.BeginWrite(buffer, 0, buffer.Length, AsyncSend, client);
                }
                catch (TimeoutException)
                {
                    // On a connect timeout the client is released and sending is switched off
                    // without raising an error.
                    client?.Dispose();

                    IsPipeServerReady = false;
                }
                catch (Exception)
                {
                    client?.Dispose();

                    IsPipeServerReady = false;

                    // Any other failure also disables sending but rethrows to the Notify caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Ends the write and releases the connection; on failure it disables further sends. It runs
        /// on a pool thread, where nothing would catch a rethrow.
        /// </summary>
        private void AsyncSend(IAsyncResult result)
        {
            NamedPipeClientStream client = (NamedPipeClientStream)result.AsyncState;

            try
            {
                client.EndWrite(result);
                client.Flush();
                client.Close();
                client.Dispose();
            }
            catch
            {
                client?.Dispose();

                IsPipeServerReady = false;
            }
        }
    }

    internal enum ScanType
    {
        FastScan,
        FullScan,
        CustomScan
    }
}
