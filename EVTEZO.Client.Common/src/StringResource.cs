/*
 * Picks localized tray and context-menu strings for a culture and keeps one lazily created
 * instance per language. The factory matches the culture name exactly. ko-KR and en-US map to
 * their own classes, and every other name, including other English cultures or the empty invariant
 * name, falls back to ko-KR. Both classes expose the same IStringResource properties with fixed
 * text.
 */
using System.Threading;

namespace EVTEZO.Client.Common
{
	internal sealed class StringResourceFactory
	{
		public static IStringResource GetStringResource()
		{
			// Uses the calling thread's UI culture, so threads with different cultures can get
			// different languages.
			return GetStringResource(Thread.CurrentThread.CurrentUICulture.Name);
		}

		public static IStringResource GetStringResource(string cultureName)
		{
			switch (cultureName)
			{
			case "ko-KR":
				return StringResource_ko_KR.Instance;
			case "en-US":
				return StringResource_en_US.Instance;
			default:
				return StringResource_ko_KR.Instance;
			}
		}
	}
	internal class StringResource_en_US : IStringResource
	{
		private static StringResource_en_US _instance;

		/// <summary>
		/// Created on first use and returned on every later access.
		/// </summary>
		public static StringResource_en_US Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new StringResource_en_US();
				}
				return _instance;
			}
		}

		public string TRAY_TOOLTIP_TEXT { get; } = "Azure Information Protection Plus";


		public string TRAY_MENU_OPEN { get; } = "Open Scanner";


		public string TRAY_MENU_REPORT { get; } = "Scan Hitory";


		public string TRAY_MENU_CHECK_FOR_UPDATE { get; } = "Check for Updates";


		public string TRAY_MENU_EXIT { get; } = "Close";


		public string REG_MENU_FILE { get; } = "Send to external";


		public string REG_MENU_FOLDER { get; } = "Scan with AIP+";

	}

	internal class StringResource_ko_KR : IStringResource
	{
		private static StringResource_ko_KR _instance;

		public static StringResource_ko_KR Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new StringResource_ko_KR();
				}
				return _instance;
			}
		}

		public string TRAY_TOOLTIP_TEXT { get; } = "Azure Information Protection Plus";


		public string TRAY_MENU_OPEN { get; } = "스캐너 열기";


		public string TRAY_MENU_REPORT { get; } = "보고서";


		public string TRAY_MENU_CHECK_FOR_UPDATE { get; } = "업데이트 확인";


		public string TRAY_MENU_EXIT { get; } = "종료";


		public string REG_MENU_FILE { get; } = "반출 신청";


		public string REG_MENU_FOLDER { get; } = "AIP 파일 검사";

	}
}
