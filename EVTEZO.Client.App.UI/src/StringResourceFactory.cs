/*
 * Returns the string table matching a culture name. Only "ko-KR" and "en-US" match exactly; any
 * other name, such as "en-GB", falls back to Korean.
 */
namespace EVTEZO.Client.App.UI
{
	using System.Threading;

	internal static class StringResourceFactory
	{
		public static IStringResource GetStringResource()
		{
			return GetStringResource( Thread.CurrentThread.CurrentUICulture.Name );
		}

		public static IStringResource GetStringResource( string cultureName )
		{
			IStringResource stringResource;
			switch ( cultureName )
			{
				case "ko-KR":
					stringResource = StringResource_ko_KR.Instance;
					break;
				case "en-US":
					stringResource = StringResource_en_US.Instance;
					break;
				default:
					stringResource = StringResource_ko_KR.Instance;
					break;
			}
			return stringResource;
		}
	}
}
