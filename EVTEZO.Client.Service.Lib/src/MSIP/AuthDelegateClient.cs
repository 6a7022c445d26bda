/*
 * Gets app-only access tokens for the Microsoft Information Protection SDK through an MSAL
 * confidential client that signs in with a client secret. It stores MSAL's app token cache in a
 * DPAPI-encrypted file under ProgramData. The constructor registers the before and after access
 * callbacks, so each token lookup made by AcquireToken first merges the file into memory. When
 * MSAL reports a change, the whole cache is written back encrypted. ClearCache only deletes the
 * file; entries already loaded into the client's memory stay.
 */
using Microsoft.Identity.Client;
using Microsoft.InformationProtection;
using System;
using System.Collections.Generic;
using System.IO;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    public class AuthDelegateClient : IAuthDelegate
    {
        public string UserPrincipalName { get; set; }
        private readonly IConfidentialClientApplication _app;
        /// <summary>
        /// Static, so every instance in the process serializes its cache-file reads and writes on
        /// one lock, since they all use the same path.
        /// </summary>
        private static readonly object _lock = new object();
        private readonly string _tokenCachePath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix", "EVTEZO", "mip_data", "tokenCache.dat");
        /// <summary>
        /// Maps the resource string passed to AcquireToken onto the scopes to request; a resource
        /// not listed here makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string[]> _scopes = new Dictionary<string, string[]>()
        {
            {"https://syncservice.o365syncservice.com/",new string[] {"https://psor.o365syncservice.com/.default" } },
            {"https://aadrm.com",new string[] {"https://aadrm.com/.default" } }
        };
        private readonly Common.ILogger _logger = Common.Logger.Instance;

        public AuthDelegateClient(string clientId, string tenantId, string clientSecret)
        {
            var appOptions = new ConfidentialClientApplicationOptions()
            {
                AzureCloudInstance = AzureCloudInstance.AzurePublic,
                AadAuthorityAudience = AadAuthorityAudience.AzureAdMyOrg,
                ClientId = clientId,
                TenantId = tenantId,
                ClientSecret = clientSecret,
                RedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient"
            };
            // The callbacks must be set before any token request, or the first lookup would miss
            // the persisted cache.
            _app = ConfidentialClientApplicationBuilder.CreateWithApplicationOptions(appOptions).Build();
            _app.AppTokenCache.SetBeforeAccess(BeforeAccessNotification);
            _app.AppTokenCache.SetAfterAccess(AfterAccessNotification);
        }

        public void ClearCache()
        {
            if (File.Exists(_tokenCachePath))
            {
                File.Delete(_tokenCachePath);
            }
        }

        public string AcquireToken(Identity identity, string authority, string resource, string claims)
        {
            // Blocks the caller until MSAL finishes; the identity, authority and claims arguments
            // are not used, only the resource picks the scopes.
            var authResult = _app.AcquireTokenForClient(_scopes[resource]).ExecuteAsync().GetAwaiter().GetResult();
            return authResult.AccessToken;
        }

        private void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            using (var dpapi = Common.EncryptorFactory.CreateDpapi())
            {
                lock (_lock)
                {
                    if (File.Exists(_tokenCachePath))
                    {
                        // The file holds DPAPI-encrypted bytes. The second argument false keeps
                        // existing in-memory entries and merges the file's content into them.
                        args.TokenCache.DeserializeMsalV3(dpapi.Decrypt(File.ReadAllBytes(_tokenCachePath)), false);
                    }
                }
            }
        }

        private void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            lock (_lock)
            {
                // Skips the write when the lookup left the cache unchanged, for example on a cache
                // hit.
                if (args.HasStateChanged)
                {
                    using (var dpapi = Common.EncryptorFactory.CreateDpapi())
                    {
                        var folder = Path.GetDirectoryName(_tokenCachePath);
                        // The folder may not exist on first run.
                        if (!Directory.Exists(folder))
                        {
                            Directory.CreateDirectory(folder);
                        }
                        File.WriteAllBytes(_tokenCachePath, dpapi.Encrypt(args.TokenCache.SerializeMsalV3()));
                    }
                }
            }
        }
    }
}
