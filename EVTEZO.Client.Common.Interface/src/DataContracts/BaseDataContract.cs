/*
 * Gives derived data contracts JSON round-tripping through DataContractJsonSerializer: an instance
 * writes itself out as a UTF-8 string or a byte array, and the static Deserialize overloads
 * rebuild a requested type from either form.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    internal class BaseDataContract
    {
        public string Serialize()
        {
            var retVal = string.Empty;

            using (var stream = new MemoryStream())
            {
                // Uses the runtime type rather than BaseDataContract, so the members declared on
                // the derived class are the ones written.
                var serializer = new DataContractJsonSerializer(this.GetType());

                serializer.WriteObject(stream, this);

                // ToArray copies everything written, whatever the stream position, so no rewind is
                // needed before reading the buffer.
                var buffer = stream.ToArray();

                retVal = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            }

            return retVal;
        }

        public byte[] SerializeToBytes()
        {
            byte[] retVal;

            using (var stream = new MemoryStream())
            {
                var serializer = new DataContractJsonSerializer(this.GetType());

                serializer.WriteObject(stream, this);

                retVal = stream.ToArray();
            }

            return retVal;
        }

        public static T Deserialize<T>(string json) where T : BaseDataContract
        {
            T retVal = null;

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                // Reads as the requested T; a payload that is malformed or does not fit T's data
                // members makes ReadObject throw.
                var serializer = new DataContractJsonSerializer(typeof(T));

                retVal = (T)serializer.ReadObject(stream);
            }

            return retVal;
        }

        public static T Deserialize<T>(byte[] data) where T : BaseDataContract
        {
            T retVal = null;

            using (var stream = new MemoryStream(data))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));

                retVal = (T)serializer.ReadObject(stream);
            }

            return retVal;
        }
    }
}
