/*
 * Shapes a WCF streamed file download: name and length travel as required headers, the stream is
 * the message body, and Dispose closes that stream.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [MessageContract]
    internal class DownloadFileInfo : IDisposable
    {
        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public long Length { get; set; }

        [MessageBodyMember(Order = 1)]
        public Stream FileByteStream { get; set; }

        public void Dispose()
        {
            this.FileByteStream?.Close();
            // Clearing the reference makes a second Dispose a no-op.
            this.FileByteStream = null;
        }
    }
}
