/*
 * Common contract for string, byte and file encryption that is also disposable.
 */
using System;

namespace EVTEZO.Client.Common
{
	internal interface IEncryptor : IDisposable
	{
		string Encrypt(string value);

		string Decrypt(string value);

		byte[] Encrypt(byte[] value);

		byte[] Decrypt(byte[] value);

		/// <summary>
		/// Implementations may throw NotSupportedException for these file and key members.
		/// </summary>
		void SerializeToFile(string filePath, object data);

		T DeserializeFile<T>(string filePath);

		void GenerateKey();
	}
}
