/*
 * Picks the UI string set from a culture name. ko-KR and en-US map to their singletons, and every
 * other name, including neutral ones such as "en", falls back to Korean.
 */
using System.Threading;


namespace Uninstall
{
    internal sealed class StringResourceFactory
    {
        public static IStringResource GetStringResource()
        {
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
}
