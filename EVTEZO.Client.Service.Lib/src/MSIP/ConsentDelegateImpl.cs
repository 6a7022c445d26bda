/*
 * Consent delegate that answers every request with AcceptAlways, whatever the URL, without
 * prompting.
 */
using Microsoft.InformationProtection;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    class ConsentDelegateImpl : IConsentDelegate
    {
        public Consent GetUserConsent(string url)
        {
            return Consent.AcceptAlways;
        }
    }
}
