/*
 * Carries a numeric result and a message as JSON through the DataContract serializer. A producer
 * writes it with ToJson, and Decrypt reads the helper's output back with FromJson and branches on
 * Result.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace EVTEZO.Client.Service.Lib.DRM
{
    public class DRMResult
    {
        /// <summary>
        /// Starts at 1, which Decrypt treats as a failure. Only an explicit 0 counts as success.
        /// </summary>
        public int Result { get; set; } = 1;

        public string Message { get; set; } = "";

        public string ToJson()
        {
            string text;
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(GetType()).WriteObject(stream, this);
                var json = stream.ToArray();
                text = Encoding.UTF8.GetString(json, 0, json.Length);
            }

            return text;
        }

        public static DRMResult FromJson(string json)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                // Malformed or empty JSON makes ReadObject throw, and the caller receives that
                // exception.
                return (DRMResult) new DataContractJsonSerializer(typeof(DRMResult)).ReadObject(stream);
            }
        }
    }
}
