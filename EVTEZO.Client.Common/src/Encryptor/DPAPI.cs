/*
 * Protects strings and byte arrays with Windows DPAPI at LocalMachine scope using a shared entropy
 * array. Protect and Unprotect must get the same entropy, so both sides need instances built with
 * equal arrays. Encrypted strings are wrapped in an "{!encrypted:...}" marker, which lets
 * already-encrypted and plain values be passed in either direction unchanged. File and key methods
 * are not supported.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace EVTEZO.Client.Common.Encryptor
{
	internal class DPAPI : IEncryptor
	{
		private bool _disposedValue;

		private byte[] _entropy = new byte[5]
		{
			0,
			0,
			0,
			0,
			0
		};

		/// <summary>
		/// The default entropy is kept unless a non-null array is given.
		/// </summary>
		public DPAPI(byte[] entropy = null)
		{
			if (entropy != null)
			{
				_entropy = entropy;
			}
		}

		public string Encrypt(string value)
		{
			// Returns already-marked input as it is, so encrypting twice does not nest.
			if (value.StartsWith("{!encrypted:"))
			{
				return value;
			}
			return string.Format("{{!encrypted:{0}}}", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), _entropy, DataProtectionScope.LocalMachine)));
		}

		public string Decrypt(string value)
		{
			if (!value.StartsWith("{!encrypted:"))
			{
				return value;
			}
			// Strips the 12-character prefix, then the closing brace. For example,
			// "{!encrypted:XYZ=}" leaves "XYZ=" for Base64 decoding.
			string s = value.Remove(0, 12);
			s = s.Remove(s.Length - 1);
			return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(s), _entropy, DataProtectionScope.LocalMachine));
		}

		public byte[] Encrypt(byte[] value)
		{
			return ProtectedData.Protect(value, _entropy, DataProtectionScope.LocalMachine);
		}

		public byte[] Decrypt(byte[] value)
		{
			return ProtectedData.Unprotect(value, _entropy, DataProtectionScope.LocalMachine);
		}

		public void SerializeToFile(string filePath, object data)
		{
			throw new NotSupportedException();
		}

		public T DeserializeFile<T>(string filePath)
		{
			throw new NotSupportedException();
		}

		public void GenerateKey()
		{
			throw new NotSupportedException();
		}

		private void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
					_entropy = null;
				}
				_disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
