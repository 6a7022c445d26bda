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
			byte[] array = Convert.FromBase64String(value);
			using (ICryptoTransform cryptoTransform = _rijAlg.CreateDecryptor())
			{
				byte[] array2 = cryptoTransform.TransformFinalBlock(array, 0, array.Length);
				result = System.Text.Encoding.Default.GetString(array2);
				result = result.Substring(4, result.Length - 8);
			}
			return result;
		}

		public byte[] Encrypt(byte[] value)
		{
			byte[] array = new byte[value.Length + 8];
			Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(GenerateSalt(4)), 0, array, 0, 4);
			Buffer.BlockCopy(value, 0, array, 4, value.Length);
			Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(GenerateSalt(4)), 0, array, value.Length + 4, 4);
			using (ICryptoTransform cryptoTransform = _rijAlg.CreateEncryptor())
			{
				return cryptoTransform.TransformFinalBlock(array, 0, array.Length);
			}
		}

		public byte[] Decrypt(byte[] value)
		{
			using (ICryptoTransform cryptoTransform = _rijAlg.CreateDecryptor())
			{
				byte[] array = cryptoTransform.TransformFinalBlock(value, 0, value.Length);
				byte[] array2 = new byte[array.Length - 8];
				Buffer.BlockCopy(array, 4, array2, 0, array2.Length);
				return array2;
			}
		}

		public void SerializeToFile(string filePath, object data)
		{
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
			return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
		}

		private static string GenerateSalt(int numberOfCharacters)
		{
			string text = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
			int length = text.Length;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < numberOfCharacters; i++)
			{
				stringBuilder.Append(text.Substring(NextRandom(length), 1));
			}
			return stringBuilder.ToString();
		}

		public void GenerateKey()
		{
			string[] array = new string[4]
			{
				"abcdefghijklmnopqrstuvwxyz",
				"ABCDEFGHIJKLMNOPQRSTUVWXYZ",
				"0123456789",
				"!@#$%^&*()_+-=[]{}|,./<>?"
			};
			int num = 32;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < num; i++)
			{
				int num2 = NextRandom(array.Length);
				stringBuilder.Append(array[num2][NextRandom(array[num2].Length)]);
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
