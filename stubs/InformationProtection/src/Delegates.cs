/*
 * Declares the SDK's identity, token and consent callback types.
 */
namespace Microsoft.InformationProtection
{
    public class Identity
    {
    }

    public interface IAuthDelegate
    {
        string AcquireToken(Identity identity, string authority, string resource, string claims);
    }

    public enum Consent
    {
        AcceptAlways,
        Accept,
        Reject
    }

    public interface IConsentDelegate
    {
        Consent GetUserConsent(string url);
    }
}
