/*
 * Gets an access token for one of three supported resources and prints the outcome as a serialized
 * AuthResult on standard output. Main first tries a silent token from an MSAL cache that the two
 * notification hooks load from and save to a DPAPI-encrypted file under ProgramData. Without a
 * cached token it either uses integrated Windows authentication, when WMI reports a domain member
 * machine, or starts a separate UI executable and optionally waits for the result it prints. Any
 * failure is caught and printed as a failed result, so the caller always gets one serialized line
 * on standard output.
 */
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;

namespace EVTEZO.Client.Service.Auth
{
    internal class Program
    {
        /// <summary>
        /// Holds the MSAL token cache between runs; the cache hooks read it before and rewrite it
        /// after MSAL touches the cache.
        /// </summary>
        private static readonly string _tokenCachePath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix", "EVTEZO", "mip_data", "tokenCache.dat");
        /// <summary>
        /// Serializes reads and writes of the cache file between threads of this process.
        /// </summary>
        private static readonly object _lock = new object();
        private static readonly ILogger _logger = Logger.Instance;
        private static readonly Configuration _config;

        // https://docs.microsoft.com/en-us/azure/active-directory/develop/reference-aadsts-error-codes#aadsts65001
        private static readonly Dictionary<string, string[]> _scopes = new Dictionary<string, string[]>
        {
            { "https://syncservice.o365syncservice.com/", new string[]{ "https://syncservice.o365syncservice.com/UnifiedPolicy.User.Read", } },
            { "https://aadrm.com", new string[]{ "https://aadrm.com/user_impersonation" } },
            { "evtezo.loginuser", new string[]{} },
        };

        private static readonly string _currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Runs before Main, so logging is off the console and the scope table is complete before
        /// any argument is checked.
        /// </summary>
        static Program()
        {
            // With the console target off, standard output carries only the serialized result that
            // the caller parses.
            _logger.DisableConsoleTarget();
            _config = Configuration.GetInstance();
            // The scope is built from the configured AAD client id, not from the client id passed
            // on the command line.
            _scopes["evtezo.loginuser"] = new[] { $"api://{_config.AADClientId}/EVTEZO.LoginUser" };
        }

        public static void Main(string[] args)
        {
            AuthResult authResult = null;

            var tenantId = string.Empty;
            var clientId = string.Empty;
            var redirectUri = string.Empty;
            var resourceId = string.Empty;

            try
            {
                // Expects tenant id, client id, redirect uri, resource id and the wait flag; any
                // other count falls to the outer catch and is printed as a failed result.
                if (args.Length != 5) throw new InvalidOperationException("The parameter is incorrect.");

                tenantId = args[0];
                clientId = args[1];
                redirectUri = args[2];
                // Lower-cased so that, for example, "EVTEZO.LoginUser" matches the key
                // "evtezo.loginuser"; the sync service key needs its trailing slash to match.
                resourceId = args[3].ToLower();
                // Only "true" in any letter case turns waiting on; any other text means no wait.
                bool waitForInteractive = args[4].ToLower() == "true";

                if (!_scopes.ContainsKey(resourceId)) throw new ArgumentException("Not supported.", "ResourceId");

                try
                {
                    // AzureAdMyOrg with the given TenantId limits sign-in to that single tenant.
                    var appOption = new PublicClientApplicationOptions
                    {
                        AzureCloudInstance = AzureCloudInstance.AzurePublic,
                        AadAuthorityAudience = AadAuthorityAudience.AzureAdMyOrg,
                        TenantId = tenantId,
                        ClientId = clientId,
                        RedirectUri = redirectUri,
                    };

                    var clientApp = PublicClientApplicationBuilder.CreateWithApplicationOptions(appOption).Build();

                    // Cache
                    clientApp.UserTokenCache.SetBeforeAccess(BeforeAccessNotification);
                    clientApp.UserTokenCache.SetAfterAccess(AfterAccessNotification);

                    AuthenticationResult msalAuthResult = null;

                    // Accounts come from the cache the hooks load from disk; with no cache file
                    // the list is empty and the silent attempt is skipped.
                    var accounts = clientApp.GetAccountsAsync().GetAwaiter().GetResult();
                    if (accounts.Any())
                    {
                        try
                        {
                            // Uses only the first cached account; MsalUiRequiredException is
                            // swallowed so msalAuthResult stays null and the fallback below
                            // decides.
                            msalAuthResult = clientApp.AcquireTokenSilent(_scopes[resourceId], accounts.First()).ExecuteAsync().GetAwaiter().GetResult();
                        }
                        catch (MsalUiRequiredException) { }
                    }

                    // A token from the cache is the result; only without one does the outcome
                    // come from either the sign-in app or integrated auth.
                    if (msalAuthResult == null && IsRequireInteractive())
                    {
                        _logger.Debug("IsRequireInteractive : true");
                        // The UI executable is looked up in the same directory as this assembly.
                        var interactivePath = Path.Combine(_currentPath, "EVTEZO.Client.Service.Auth.UI.exe");

                        if (waitForInteractive)
                        {
                            _logger.Debug("WaitForInteractive : true");
                            using (var process = new Process())
                            {
                                process.StartInfo = new ProcessStartInfo
                                {
                                    FileName = interactivePath,
                                    WindowStyle = ProcessWindowStyle.Normal,
                                    Verb = "runas",
                                    UseShellExecute = false,
                                    CreateNoWindow = false,
                                    RedirectStandardInput = true,
                                    RedirectStandardOutput = true,
                                    RedirectStandardError = true,
                                };
                                process.Start();
                                // Standard error is drained in the background and standard output
                                // read to its end before the wait, so neither pipe can fill and
                                // block both processes.
                                process.BeginErrorReadLine();
                                // ReadToEnd returns once the UI closes its output, normally when
                                // it exits, so the whole result is read before the wait.
                                var output = process.StandardOutput.ReadToEnd();
                                process.WaitForExit();

                                var exitCode = process.ExitCode.ToString(CultureInfo.InvariantCulture);

                                // The output carries the access token, so only the exit code is
                                // logged.
                                _logger.Debug($"ExitCode : {exitCode}");

                                // The exit code is only logged; success or failure comes from the
                                // AuthResult the UI printed.
                                authResult = BaseDataContract.Deserialize<AuthResult>(output.Trim());
                            }
                        }
                        else
                        {
                            _logger.Debug("WaitForInteractive : false");
                            using (var process = new Process())
                            {
                                process.StartInfo = new ProcessStartInfo
                                {
                                    FileName = interactivePath,
                                    WindowStyle = ProcessWindowStyle.Normal,
                                    Verb = "runas",
                                    UseShellExecute = false,
                                    CreateNoWindow = false,
                                };
                                process.Start();
                                // The UI is left running on its own; the caller gets an immediate
                                // failed result and must ask again later.
                                authResult = new AuthResult() { Result = false, Message = "Interactive authentication required." };
                            }
                        }
                    }
                    else
                    {
                        _logger.Debug("IsRequireInteractive : false");
                        // The ?? keeps a token that was already found silently, so integrated
                        // Windows authentication runs only when there is none.
                        msalAuthResult = msalAuthResult ?? clientApp.AcquireTokenByIntegratedWindowsAuth(_scopes[resourceId]).ExecuteAsync().GetAwaiter().GetResult();
                        authResult = new AuthResult()
                        {
                            Result = true,
                            UserName = msalAuthResult.Account.Username,
                            Message = "",
                            AccessToken = msalAuthResult.AccessToken
                        };
                    }
                }
                catch (System.Net.Http.HttpRequestException)
                {
                    // network, endpoint or proxy
                    throw;
                }
                catch (MsalUiRequiredException ex) when (ex.Message.Contains("AADSTS65001"))
                {
                    // tested incremental
                    throw;
                }
                catch (MsalServiceException)
                {
                    // Invalid Configuration
                    throw;
                }
                catch (MsalClientException ex)
                {
                    // Integrated auth reports unknown_user or unknown_user_type as a client error,
                    // for example when the Windows account cannot be used; those two codes launch
                    // the UI exactly like the branch above, and every other client error is
                    // rethrown to the outer catch.
                    _logger.Debug($"ErrorCode : {ex.ErrorCode}");
                    // unknown_user
                    if (ex.ErrorCode.Equals("unknown_user_type") || ex.ErrorCode.Equals("unknown_user"))
                    {
                        var interactivePath = Path.Combine(_currentPath, "EVTEZO.Client.Service.Auth.UI.exe");

                        if (waitForInteractive)
                        {
                            _logger.Debug("WaitForInteractive : true");
                            using (var process = new Process())
                            {
                                process.StartInfo = new ProcessStartInfo
                                {
                                    FileName = interactivePath,
                                    WindowStyle = ProcessWindowStyle.Normal,
                                    Verb = "runas",
                                    UseShellExecute = false,
                                    CreateNoWindow = false,
                                    RedirectStandardInput = true,
                                    RedirectStandardOutput = true,
                                    RedirectStandardError = true,
                                };
                                process.Start();
                                process.BeginErrorReadLine();
                                var output = process.StandardOutput.ReadToEnd();
                                process.WaitForExit();

                                var exitCode = process.ExitCode.ToString(CultureInfo.InvariantCulture);

                                _logger.Debug($"ExitCode : {exitCode}");

                                authResult = BaseDataContract.Deserialize<AuthResult>(output.Trim());
                            }
                        }
                        else
                        {
                            _logger.Debug("WaitForInteractive : false");
                            using (var process = new Process())
                            {
                                process.StartInfo = new ProcessStartInfo
                                {
                                    FileName = interactivePath,
                                    WindowStyle = ProcessWindowStyle.Normal,
                                    Verb = "runas",
                                    UseShellExecute = false,
                                    CreateNoWindow = false
                                };
                                process.Start();
                                authResult = new AuthResult() { Result = false, Message = "Interactive authentication required." };
                            }
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the call parameters and scopes but no token; before argument parsing
                // succeeds the ids are still empty strings.
                _logger.Error($@"
An authentication error occurred using the following parameters.
----------------------------------------
# Tenant Id: {tenantId}
# Client Id: {clientId}
# Redirect Uri: {redirectUri}
# Resource Id: {resourceId}
# Scopes : {(_scopes.ContainsKey(resourceId) ? string.Join(",", _scopes[resourceId]) : string.Empty)}
# Env User: {Environment.UserDomainName ?? "."}\{Environment.UserName}
# Exception: {ex.Message}
{ex.StackTrace}
----------------------------------------");
                _logger.Error(ex);
                // Empty strings rather than nulls keep every field present in the serialized
                // failure result.
                authResult = new AuthResult() { Result = false, UserName = "", Message = ex.Message, AccessToken = "" };
            }

            // Output the result
            Console.WriteLine(authResult.Serialize());

            // The exit code is always zero, even on failure, so callers must read the Result field
            // of the printed output.
            Environment.Exit(0);
        }

        /// <summary>
        /// With no file on disk the cache stays empty, which makes the silent path find no account.
        /// </summary>
        private static void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            using (var decryptor = EncryptorFactory.CreateDpapi())
            {
                lock (_lock)
                {
                    if (File.Exists(_tokenCachePath))
                    {
                        // The file holds DPAPI-encrypted MSAL v3 cache bytes; decryption reverses
                        // what AfterAccessNotification wrote.
                        args.TokenCache.DeserializeMsalV3(decryptor.Decrypt(File.ReadAllBytes(_tokenCachePath)));
                    }
                }
            }
        }

        private static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            // Writes only when MSAL changed the cache, so plain reads do not rewrite the file.
            if (args.HasStateChanged)
            {
                using (var encryptor = EncryptorFactory.CreateDpapi())
                {
                    lock (_lock)
                    {
                        var dirPath = Path.GetDirectoryName(_tokenCachePath);
                        if (!Directory.Exists(dirPath))
                        {
                            // Creates the directory on the first write.
                            Directory.CreateDirectory(dirPath);
                        }

                        File.WriteAllBytes(_tokenCachePath, encryptor.Encrypt(args.TokenCache.SerializeMsalV3()));
                    }
                }
            }
        }

        // https://stackoverflow.com/questions/27510120/detect-if-windows-is-joined-to-azure-ad-using-powershell-or-c-sharp
        private static bool IsRequireInteractive()
        {
            // Defaults to interactive, so a failed WMI query or an empty result set leads to the
            // UI path.
            var result = true;

            try
            {
                using (var searcher = new ManagementObjectSearcher("select DomainRole, Domain from Win32_ComputerSystem"))
                {
                    using (var collection = searcher.Get())
                    {
                        foreach (ManagementObject computerSystem in collection)
                        {
                            // DomainRole is a WMI uint16; 1 is a member workstation and 3 a member
                            // server, the two roles that use integrated auth here, while
                            // standalone machines (0, 2) and domain controllers (4, 5) stay
                            // interactive.
                            var role = (ushort)computerSystem["DomainRole"];

                            if (role == 1 || role == 3)
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is only logged; the method still returns true.
                _logger.Error(e);
            }

            return result;
        }
    }
}
