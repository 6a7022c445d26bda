using System.Threading;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Chooses interface strings once, from the UI culture of the thread first touching this class.
    /// </summary>
    class UIStrings
    {
        /// <summary>
        /// Can be replaced at run time to switch the language after start-up.
        /// </summary>
        public static IUIStrings Instance { get; set; }

        static UIStrings()
        {
			switch (Thread.CurrentThread.CurrentUICulture.Name)
            {
                case "ko-KR":
                    Instance = new UIStrings_ko_KR();
                    break;
                case "en-US":
                    Instance = new UIStrings_en_US();
                    break;
                // Any culture other than en-US, including en-GB, gets Korean.
                default:
                    Instance = new UIStrings_ko_KR();
                    break;
            }
        }

        private class UIStrings_ko_KR : IUIStrings
        {
            public string FOLDERDIAG_TITLE => "대상 폴더 선택";
            public string COMBO_FILTER_ALL_DISPLAYNAME => "전체";
        }
        private class UIStrings_en_US : IUIStrings
        {
            public string FOLDERDIAG_TITLE => "Select target folder";
            public string COMBO_FILTER_ALL_DISPLAYNAME => "All";
        }
    }
}
