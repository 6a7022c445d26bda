/*
 * Encrypts strings, byte arrays and serialized objects with Rijndael in CBC mode and PKCS7
 * padding. All methods share the one RijndaelManaged instance set up in the constructor, and each
 * call creates its own encryptor or decryptor transform from it. Before a string or byte array is
 * encrypted, four random alphanumeric characters are put on each side of it, and the matching
 * Decrypt strips them again. For that reason, data must be decrypted by the same overload family
 * that encrypted it. A lock guards the static random generator because every instance shares it.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using EVTEZO.Client.Common.Extensions;

namespace EVTEZO.Client.Common.Encryptor
{
	internal class AES256 : IEncryptor
	{
		private static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

		private readonly RijndaelManaged _rijAlg;

		private bool _disposedValue;

		/// <summary>
		/// Key is set after KeySize, so the key's byte length decides the real key size, and the
		/// setter rejects any key that is not 16, 24 or 32 bytes long. The byte count comes from
		/// Encoding.Default, not from the number of characters, and the IV must be 16 bytes.
		/// </summary>
		public AES256(SecureString encKey = null, byte[] IV = null)
		{
			byte[] key = (encKey != null) ? System.Text.Encoding.Default.GetBytes(encKey.ToDecryptedString()) : System.Text.Encoding.Default.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!");
			_rijAlg = new RijndaelManaged
			{
				KeySize = 256,
				Padding = PaddingMode.PKCS7,
				Mode = CipherMode.CBC,
				Key = key,
				IV = ((IV != null) ? IV : new byte[16])
			};
		}

		public string Encrypt(string value)
		{
			string result = "";
			// The payload becomes salt, then value, then salt, and it is encrypted as one block
			// run. The result is Base64 so it can be kept as text.
			byte[] bytes = System.Text.Encoding.Default.GetBytes(GenerateSalt(4) + value + GenerateSalt(4));
			using (ICryptoTransform cryptoTransform = _rijAlg.CreateEncryptor())
			{
				result = Convert.ToBase64String(cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length));
			}
			return result;
		}

		public string Decrypt(string value)
		{
			string result = "";
			byte[] cipherBytes = Convert.FromBase64String(value);
			using (ICryptoTransform cryptoTransform = _rijAlg.CreateDecryptor())
			{
				byte[] plainBytes = cryptoTransform.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
				result = System.Text.Encoding.Default.GetString(plainBytes);
				// Removes the four salt characters from each end. Any decrypted text shorter than
				// eight characters makes Substring throw.
				result = result.Substring(4, result.Length - 8);
			}
			return result;
		}

		public byte[] Encrypt(byte[] value)
		{
			// Layout is 4 salt bytes, then the value, then 4 salt bytes. For example, a 10-byte
			// value gives an 18-byte buffer, and PKCS7 pads it to 32 bytes of ciphertext.
			byte[] salted = new byte[value.Length + 8];
			Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(GenerateSalt(4)), 0, salted, 0, 4);
			Buffer.BlockCopy(value, 0, salted, 4, value.Length);
			Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(GenerateSalt(4)), 0, salted, value.Length + 4, 4);
			using (ICryptoTransform cryptoTransform = _rijAlg.CreateEncryptor())
			{
				return cryptoTransform.TransformFinalBlock(salted, 0, salted.Length);
			}
		}

		public byte[] Decrypt(byte[] value)
		{
			using (ICryptoTransform cryptoTransform = _rijAlg.CreateDecryptor())
			{
				byte[] salted = cryptoTransform.TransformFinalBlock(value, 0, value.Length);
				// The decrypted buffer minus the eight salt bytes is the original length. Copying
				// from offset 4 skips the leading salt.
				byte[] plain = new byte[salted.Length - 8];
				Buffer.BlockCopy(salted, 4, plain, 0, plain.Length);
				return plain;
			}
		}

		public void SerializeToFile(string filePath, object data)
		{
			// File.Create overwrites any existing file. Disposing the CryptoStream writes the
			// final padded block, so the data is complete only after the using block ends. A null
			// data is serialized under type object.
			using (ICryptoTransform transform = _rijAlg.CreateEncryptor())
			using (CryptoStream serializationStream = new CryptoStream(File.Create(filePath), transform, CryptoStreamMode.Write))
			{
				new DataContractSerializer(data?.GetType() ?? typeof(object)).WriteObject(serializationStream, data);
			}
		}

		public T DeserializeFile<T>(string filePath)
		{
			using (ICryptoTransform transform = _rijAlg.CreateDecryptor())
			using (CryptoStream serializationStream = new CryptoStream(File.OpenRead(filePath), transform, CryptoStreamMode.Read))
			{
				// T must be compatible with the runtime type that SerializeToFile used, or
				// DataContractSerializer fails to read the object.
				return (T)new DataContractSerializer(typeof(T)).ReadObject(serializationStream);
			}
		}

		private static int NextRandom(int maxValue)
		{
			byte[] buffer = new byte[4];
			lock (_random)
			{
				_random.GetBytes(buffer);
			}
			// Four random bytes are read as an unsigned integer and reduced modulo maxValue, which
			// gives 0 to maxValue-1. For example, 125 % 62 = 1 picks '1' from the salt alphabet.
			return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
		}

		private static string GenerateSalt(int numberOfCharacters)
		{
			string characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
			int length = characters.Length;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < numberOfCharacters; i++)
			{
				stringBuilder.Append(characters.Substring(NextRandom(length), 1));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Each of the 32 characters first picks one of the four sets, then a character from that
		/// set. The key is only printed to the console; nothing is stored or returned.
		/// </summary>
		public void GenerateKey()
		{
			string[] characterSets = new string[4]
			{
				"abcdefghijklmnopqrstuvwxyz",
				"ABCDEFGHIJKLMNOPQRSTUVWXYZ",
				"0123456789",
				"!@#$%^&*()_+-=[]{}|,./<>?"
			};
			int keyLength = 32;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < keyLength; i++)
			{
				int setIndex = NextRandom(characterSets.Length);
				stringBuilder.Append(characterSets[setIndex][NextRandom(characterSets[setIndex].Length)]);
			}
			Console.WriteLine(stringBuilder.ToString());
		}

		private void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
					_rijAlg?.Dispose();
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
