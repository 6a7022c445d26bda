namespace EVTEZO.Client.Service.Ex
{
	using EVTEZO.Client.Common;
	using System.IO;
	using System.Runtime.Serialization.Json;
	using System.Text;

	/// <summary>
	/// Defines the <see cref="DRMResult" />.
	/// </summary>
	public class DRMResult
	{
        /// <summary>
        /// Gets or sets the <see cref="DRMResult.Result"/>.
        /// </summary>
        public int Result { get; set; } = (int)EnumResult.Error;

		/// <summary>
		/// Gets or sets the <see cref="DRMResult.Message"/>.
		/// </summary>
		public string Message { get; set; } = "";

		/// <summary>
		/// The ToJson.
		/// </summary>
		/// <returns>The <see cref="string"/>.</returns>
		public string ToJson()
		{
			string res;
			using (MemoryStream msSerialize = new MemoryStream())
			{
				// DataContractJsonSerializer writes both public auto-properties by their own
				// names, so the JSON keys are "Message" and "Result", with Result as an integer.
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(GetType());
				serializer.WriteObject(msSerialize, this);
				var buffer = msSerialize.ToArray();
				// The serializer writes UTF-8 without a byte order mark, so decoding the whole
				// buffer yields the JSON text alone.
				res = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
			}

			return res;
		}

		/// <summary>
		/// The FromJson.
		/// </summary>
		/// <param name="json">The json<see cref="string"/>.</param>
		/// <returns>The <see cref="DRMResult"/>.</returns>
		public static DRMResult FromJson(string json)
		{
			using (MemoryStream msSerialize = new MemoryStream(Encoding.UTF8.GetBytes(json)))
			{
				// Result and Message keep their initializer defaults only if ReadObject runs those
				// initializers.
				return (DRMResult)new DataContractJsonSerializer(typeof(DRMResult)).ReadObject(msSerialize);
			}
		}
	}
}
