/*
 * Supplies the form's visible text in Korean and English through IStringResource, and
 * StringResourceFactory picks one set by culture name.
 */
using System.Threading;

namespace EVTEZO.Client.Service.Auth.UI
{
    class StringResource_ko_KR : IStringResource
    {
        private static StringResource_ko_KR _instance;

        /// <summary>
        /// Creates the instance on first access and reuses it after that.
        /// </summary>
        public static StringResource_ko_KR Instance => _instance ?? (_instance = new StringResource_ko_KR());

        #region string resource

        public string MAIN_FORM_TEXT { get; } = "Azure Information Protection Plus";
        public string MAIN_FORM_TITLE { get; } = "AIP+ 사용자 로그인";
        public string MAIN_GUIDE_MSG { get; } = "Azure AD 계정으로 로그온 해주세요.";
        /// <summary>
        /// The email and password placeholders are English in both sets.
        /// </summary>
        public string MAIN_USERID { get; } = "Email Address";
        public string MAIN_PASSWORD { get; } = "Password";
        public string BUTTON_SIGN_IN { get; } = "로그인";

        public string ERROR_CONNECT { get; } = "로그온 서버에 접속할 수 없습니다.";
        public string ERROR_AUTH { get; } = "아이디 또는 암호가 올바르지 않습니다.";
        public string ERROR_PASSWORD { get; } = "암호를 입력해주세요.";
        public string ERROR_ID { get; } = "입력한 계정이 올바른 이메일 주소가 아닙니다.";

        #endregion
    }

    class StringResource_en_US : IStringResource
    {
        private static StringResource_en_US _instance;

        public static StringResource_en_US Instance => _instance ?? (_instance = new StringResource_en_US());

        #region string resource

        public string MAIN_FORM_TEXT { get; } = "Azure Information Protection Plus";
        public string MAIN_FORM_TITLE { get; } = "AIP+ Sign in User";
        public string MAIN_GUIDE_MSG { get; } = "Sign in with your Azure AD account.";
        public string MAIN_USERID { get; } = "Email Address";
        public string MAIN_PASSWORD { get; } = "Password";
        public string BUTTON_SIGN_IN { get; } = "Sign in";

        public string ERROR_CONNECT { get; } = "Unable to connect to the logon server.";
        public string ERROR_AUTH { get; } = "Invalid ID or password.";
        public string ERROR_PASSWORD { get; } = "Please enter your password.";
        public string ERROR_ID { get; } = "Please enter a valid email address.";

        #endregion
    }

    static class StringResourceFactory
    {
        /// <summary>
        /// Uses the calling thread's UI culture; Program reads this once into Program.Strings when
        /// that class initializes, so later culture changes are not picked up.
        /// </summary>
        public static IStringResource GetStringResource()
        { 
           return GetStringResource(Thread.CurrentThread.CurrentUICulture.Name);
        }

        /// <summary>
        /// Matches only exact culture names: "ko-KR" and "en-US" get their own sets, while "en-GB",
        /// "ja-JP" or any other name falls back to the Korean set.
        /// </summary>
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
}
