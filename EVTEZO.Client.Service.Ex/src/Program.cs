namespace EVTEZO.Client.Service.Ex
{
	using EVTEZO.Client.Common;
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines the <see cref="Program" />.
	/// </summary>
	internal class Program
	{
		/// <summary>
		/// The Main.
		/// </summary>
		/// <param name="args">The args<see cref="string[]"/>.</param>
		private static void Main(string[] args)
		{
			// Result starts as Error, so any path that forgets to set it still reports a failure.
			DRMResult result = new DRMResult();
			string path = string.Empty;
			bool isValidPath = false;

			// The argument is never a plain path. It is an encrypted string that must decrypt to
			// the target file path.
			try
			{
				if (args != null && args.Length > 0)
				{
					// Only the first argument is used. Any further arguments are ignored.
					path = EncryptorFactory.CreateAes256().Decrypt(args[0]);
					// A failed decryption and an empty result both leave isValidPath false. Both
					// end in the same "Invalid arguments" message, so the caller cannot tell them
					// apart.
					if (!string.IsNullOrEmpty(path))
					{
						isValidPath = true;
					}
				}
			}
			catch
			{
			}

			// The SDK is called only after decryption yielded a non-empty path. Bad input
			// therefore never reaches native code.
			if (isValidPath)
			{
				try
				{
					// This is the first call into DsFileCipherX.dll in this process. The library
					// is loaded here, so a missing DLL surfaces as DllNotFoundException on this
					// line.
					DsResult dsResult = DsDecryptFileInPlace(path);
					// Only DS_RESULT_SUCCESS counts as success here. DS_RESULT_SUCCESS_1 and
					// DS_RESULT_SUCCESS_2 are treated as errors too. A file that is not encrypted
					// returns DS_NOT_ENCRYPTED_FILE and is also reported as an error.
					if (dsResult != DsResult.DS_RESULT_SUCCESS)
					{
						// The enum name becomes the exception message, so the JSON carries text
						// such as "DS_ERROR_FILE_NOTFOUND". A code outside the enum prints as its
						// bare number, for example "70099".
						throw new Exception(dsResult.ToString());
					}

					// Message is cleared explicitly so that only an error result carries text.
					result.Result = (int)EnumResult.Success;
					result.Message = string.Empty;
				}
				catch (DllNotFoundException)
				{
					// This handler must stay above the general Exception handler. Otherwise a
					// missing SDK would be reported as a plain Error with the loader's message
					// instead of CannotFindSdk.
					result.Result = (int)EnumResult.CannotFindSdk;
					result.Message = string.Empty;
				}
				catch (Exception ex)
				{
					result.Result = (int)EnumResult.Error;
					result.Message = ex.Message;
				}
			}
			else
			{
				// The caller cannot tell an unusable argument from a failed decryption, because
				// both produce this same message.
				result.Result = (int)EnumResult.Error;
				result.Message = "Invalid arguments";
			}

			// Exactly one JSON line is written to standard output on every path, and the process
			// exit code stays 0 even on failure. A caller must therefore parse Result instead of
			// relying on the exit status.
			Console.WriteLine(result.ToJson());
		}

		/// <summary>
		/// Defines the DsFileCipherX.
		/// </summary>
		private const string DsFileCipherX = "DsFileCipherX.dll";

		/// <summary>
		/// 설정파일에 라이선스 코드를 설정한다.
		/// </summary>
		/// <param name="w_lpLicenseCode">wp라이선스 코드 7.x.x에서는 필수적으로 설정해줘야함.</param>
		/// <returns>The <see cref="DsResult"/>.</returns>
		[DllImport(DsFileCipherX, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "DsSetLicenseCode")]
		internal extern static DsResult DsSetLicenseCode(string w_lpLicenseCode);

		/// <summary>
		/// 암호화 헤더에 설정할 값들을 설정한다.
		/// </summary>
		/// <param name="header">헤더종류<see cref="DsEncHeader"/>.</param>
		/// <param name="w_lpValue">설정할 값<see cref="string"/>.</param>
		/// <returns>결과값.</returns>
		[DllImport(DsFileCipherX, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "DsSetEncHeader")]
		internal extern static DsResult DsSetEncHeader(DsEncHeader header, string w_lpValue);

		/// <summary>
		/// DsFileCheck.
		/// </summary>
		/// <param name="lpSrcFileName">확인하고자 하는 문서의 경로를 가지고 있다.</param>
		/// <returns>결과값.</returns>
		[DllImport(DsFileCipherX, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "DsFileCheck")]
		internal extern static DsResult DsFileCheck(string lpSrcFileName);

		/// <summary>
		/// 문서를 암호화한다.
		/// </summary>
		/// <param name="lpSrcFileName">암호화하고자 하는 문서의 경로를 가지고 있다.</param>
		/// <returns>결과값.</returns>
		[DllImport(DsFileCipherX, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "DsEncryptFileInPlace")]
		internal extern static DsResult DsEncryptFileInPlace(string lpSrcFileName);

		/// <summary>
		/// DsEncryptFromFileToFile.
		/// </summary>
		/// <param name="lpSrcFileName">인자<see cref="string"/>.</param>
		/// <param name="lpDstFileName">인자<see cref="string"/>.</param>
		/// <returns>The <see cref="DsResult"/>.</returns>
		[DllImport(DsFileCipherX, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "DsEncryptFromFileToFile")]
		internal extern static DsResult DsEncryptFromFileToFile(string lpSrcFileName, string lpDstFileName);

		/// <summary>
		/// 문서를 복호화한다.
		/// </summary>
		/// <param name="lpSrcFileName">복호화하고자 하는 문서의 경로를 가지고 있다.</param>
		/// <returns>결과값.</returns>
		[DllImport(DsFileCipherX, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "DsDecryptFileInPlace")]
		internal extern static DsResult DsDecryptFileInPlace(string lpSrcFileName);

		/// <summary>
		/// DsDecryptFromFileToFile.
		/// </summary>
		/// <param name="lpSrcFileName">인자<see cref="string"/>.</param>
		/// <param name="lpDstFileName">인자<see cref="string"/>.</param>
		/// <returns>The <see cref="DsResult"/>.</returns>
		[DllImport(DsFileCipherX, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "DsDecryptFromFileToFile")]
		internal extern static DsResult DsDecryptFromFileToFile(string lpSrcFileName, string lpDstFileName);

		/// <summary>
		/// Defines the DsResult.
		/// </summary>
		internal enum DsResult
		{
			/// <summary>
			/// Defines the DS_RESULT_SUCCESS.
			/// </summary>
			DS_RESULT_SUCCESS = 0,

			/// <summary>
			/// Defines the DS_ERROR_ALREADY_ENCRYPT.
			/// </summary>
			DS_ERROR_ALREADY_ENCRYPT = 70001,

			/// <summary>
			/// Defines the DS_ERROR_FILE_ENCRYPT.
			/// </summary>
			DS_ERROR_FILE_ENCRYPT = 70002,

			/// <summary>
			/// Defines the DS_ERROR_INVALID_COMPANY_ID.
			/// </summary>
			DS_ERROR_INVALID_COMPANY_ID = 70004,

			/// <summary>
			/// Defines the DS_NOT_ENCRYPTED_FILE.
			/// </summary>
			DS_NOT_ENCRYPTED_FILE = 70006,

			/// <summary>
			/// Defines the DS_ERROR_NOT_SUPPORT_EXTENSION.
			/// </summary>
			DS_ERROR_NOT_SUPPORT_EXTENSION = 70013,

			/// <summary>
			/// Defines the DS_EXCEPT_CANUSE.
			/// </summary>
			DS_EXCEPT_CANUSE = 70020,

			/// <summary>
			/// Defines the DS_ERROR_FILE_NOTFOUND.
			/// </summary>
			DS_ERROR_FILE_NOTFOUND = 70021,

			/// <summary>
			/// Defines the DS_EXCEPT_CANUSE_EXE.
			/// </summary>
			DS_EXCEPT_CANUSE_EXE = 70060,

			/// <summary>
			/// Defines the DS_ERROR_NOT_SUPPORT_FUNCTION.
			/// </summary>
			DS_ERROR_NOT_SUPPORT_FUNCTION = 70061,

			/// <summary>
			/// Defines the DS_RESULT_SUCCESS_1.
			/// </summary>
			DS_RESULT_SUCCESS_1 = 1,

			/// <summary>
			/// Defines the DS_RESULT_SUCCESS_2.
			/// </summary>
			DS_RESULT_SUCCESS_2 = 2,

			/// <summary>
			/// Defines the DS_ERROR_INVALID_LICENSECODE.
			/// license_code가 자리수는 맞지만 문제가 있을 경우. 
			/// license_code가 자리수가 맞지 않을 경우는 DS_ERROR_INVALID_COMPANY_ID
			/// </summary>
			DS_ERROR_INVALID_LICENSECODE = 70056
		}

		/// <summary>
		/// Defines the DsEncHeader.
		/// </summary>
		internal enum DsEncHeader
		{
			/// <summary>
			/// Defines the FILEVERSION.
			/// </summary>
			FILEVERSION = 1,

			/// <summary>
			/// Defines the USERID.
			/// </summary>
			USERID = 2,

			/// <summary>
			/// Defines the USERNAME.
			/// </summary>
			USERNAME = 3,

			/// <summary>
			/// Defines the MULTI_USERID.
			/// </summary>
			MULTI_USERID = 4,

			/// <summary>
			/// Defines the MULTI_USERNAME.
			/// </summary>
			MULTI_USERNAME = 5,

			/// <summary>
			/// Defines the ENTERPRISEID.
			/// </summary>
			ENTERPRISEID = 6,

			/// <summary>
			/// Defines the ENTERPRISENAME.
			/// </summary>
			ENTERPRISENAME = 7,

			/// <summary>
			/// Defines the COMPANYID.
			/// </summary>
			COMPANYID = 8,

			/// <summary>
			/// Defines the COMPANYNAME.
			/// </summary>
			COMPANYNAME = 9,

			/// <summary>
			/// Defines the GROUPID.
			/// </summary>
			GROUPID = 10,

			/// <summary>
			/// Defines the GROUPNAME.
			/// </summary>
			GROUPNAME = 11,

			/// <summary>
			/// Defines the DEPTID.
			/// </summary>
			DEPTID = 12,

			/// <summary>
			/// Defines the DEPTNAME.
			/// </summary>
			DEPTNAME = 13,

			/// <summary>
			/// Defines the POSITIONID.
			/// </summary>
			POSITIONID = 14,

			/// <summary>
			/// Defines the POSITIONNAME.
			/// </summary>
			POSITIONNAME = 15,

			/// <summary>
			/// Defines the POSITIONLEVEL.
			/// </summary>
			POSITIONLEVEL = 16,

			/// <summary>
			/// Defines the SECURITYLEVEL.
			/// </summary>
			SECURITYLEVEL = 17,

			/// <summary>
			/// Defines the SECURITYLEVELNAME.
			/// </summary>
			SECURITYLEVELNAME = 18,

			/// <summary>
			/// Defines the PG_CODE.
			/// </summary>
			PG_CODE = 19,

			/// <summary>
			/// Defines the DOCUMENTGRADE.
			/// </summary>
			DOCUMENTGRADE = 20,

			/// <summary>
			/// Defines the DOC_EXCHANGE_POLICY.
			/// </summary>
			DOC_EXCHANGE_POLICY = 21,

			/// <summary>
			/// 암호화 하는 시스템 머신 키값(유일값).
			/// </summary>
			MACHINEKEY = 22,

			/// <summary>
			/// Defines the FILE_USABLE_ALWAYS.
			/// </summary>
			FILE_USABLE_ALWAYS = 23,

			/// <summary>
			/// 암호화한 아이디.
			/// </summary>
			CREATEDBY = 24,

			/// <summary>
			/// Defines the DOCUMENTKEY.
			/// </summary>
			DOCUMENTKEY = 25,

			/// <summary>
			/// Defines the FILEID.
			/// </summary>
			FILEID = 26,

			/// <summary>
			/// Defines the FILETYPE.
			/// </summary>
			FILETYPE = 27,

			/// <summary>
			/// Defines the FILENAME.
			/// </summary>
			FILENAME = 28,

			/// <summary>
			/// Defines the DOCTITLE.
			/// </summary>
			DOCTITLE = 29,

			/// <summary>
			/// Defines the CIPHER_BLOCK_SIZE.
			/// </summary>
			CIPHER_BLOCK_SIZE = 30,

			/// <summary>
			/// Defines the CREATOR_ID.
			/// </summary>
			CREATOR_ID = 31,

			/// <summary>
			/// Defines the CREATOR_NAME.
			/// </summary>
			CREATOR_NAME = 32,

			/// <summary>
			/// Defines the SERVER_ORIGIN.
			/// </summary>
			SERVER_ORIGIN = 33,

			/// <summary>
			/// Defines the CREATEDATE.
			/// </summary>
			CREATEDATE = 34,

			/// <summary>
			/// Defines the ONLINE_CONTROL.
			/// </summary>
			ONLINE_CONTROL = 35,

			/// <summary>
			/// Defines the CANSAVE.
			/// </summary>
			CANSAVE = 36,

			/// <summary>
			/// Defines the CANEDIT.
			/// </summary>
			CANEDIT = 37,

			/// <summary>
			/// Defines the BLOCKCOPY.
			/// </summary>
			BLOCKCOPY = 38,

			/// <summary>
			/// Defines the OPENCOUNT.
			/// </summary>
			OPENCOUNT = 39,

			/// <summary>
			/// Defines the PRINTCOUNT.
			/// </summary>
			PRINTCOUNT = 40,

			/// <summary>
			/// Defines the VALIDPERIOD_TYPE.
			/// </summary>
			VALIDPERIOD_TYPE = 41,

			/// <summary>
			/// Defines the VALIDPERIOD.
			/// </summary>
			VALIDPERIOD = 42,

			/// <summary>
			/// Defines the VISIBLEPRINT.
			/// </summary>
			VISIBLEPRINT = 43,

			/// <summary>
			/// Defines the IMAGESAFER.
			/// </summary>
			IMAGESAFER = 44,

			/// <summary>
			/// Defines the OFFLINE_POLICY.
			/// </summary>
			OFFLINE_POLICY = 45,

			/// <summary>
			/// Defines the SAVELOG.
			/// </summary>
			SAVELOG = 46,

			/// <summary>
			/// Defines the PRINTLOG.
			/// </summary>
			PRINTLOG = 47,

			/// <summary>
			/// Defines the OPENLOG.
			/// </summary>
			OPENLOG = 48,

			/// <summary>
			/// Defines the SERVERADDR.
			/// </summary>
			SERVERADDR = 49,

			/// <summary>
			/// Defines the PKI_PUBKEY.
			/// </summary>
			PKI_PUBKEY = 50,

			/// <summary>
			/// Defines the CREATOR_COMPANYID.
			/// </summary>
			CREATOR_COMPANYID = 51,

			/// <summary>
			/// Defines the CREATOR_DEPTID.
			/// </summary>
			CREATOR_DEPTID = 52,

			/// <summary>
			/// Defines the CREATOR_GROUPID.
			/// </summary>
			CREATOR_GROUPID = 53,

			/// <summary>
			/// Defines the CREATOR_POSITIONID.
			/// </summary>
			CREATOR_POSITIONID = 54,

			/// <summary>
			/// Defines the FILESIZE.
			/// </summary>
			FILESIZE = 55,

			/// <summary>
			/// Defines the HEADER_UPDATETIME.
			/// </summary>
			HEADER_UPDATETIME = 56,

			/// <summary>
			/// Defines the RESERVED01.
			/// </summary>
			RESERVED01 = 76,

			/// <summary>
			/// Defines the RESERVED02.
			/// </summary>
			RESERVED02 = 77,

			/// <summary>
			/// Defines the RESERVED03.
			/// </summary>
			RESERVED03 = 78,

			/// <summary>
			/// Defines the RESERVED04.
			/// </summary>
			RESERVED04 = 79,

			/// <summary>
			/// Defines the RESERVED05.
			/// </summary>
			RESERVED05 = 80,

			/// <summary>
			/// Defines the UNICODE.
			/// </summary>
			UNICODE = 90,

			/// <summary>
			/// Defines the SITE_ID.
			/// </summary>
			SITE_ID = 91,
		}
	}
}
