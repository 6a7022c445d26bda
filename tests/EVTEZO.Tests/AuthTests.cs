/*
 * Tests the sign-in helper by running it as a child process and parsing the AuthResult it prints.
 * The cases are an interactive-sign-in answer, a token served from a DPAPI-encrypted cache file,
 * and refused arguments. The sign-in form's input checks are tested by filling its private text
 * boxes and calling its click handler through reflection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service.Auth.UI;
using Xunit;

namespace EVTEZO.Tests
{
    public class AuthTests
    {
        // Runs the sign-in helper as the service does: its arguments on the command line, one
        // AuthResult printed as its first line (a sign-in window it starts inherits both outputs
        // and writes to them later).
        private static AuthResult RunAuth(string arguments)
        {
            // The helper is expected beside the test assembly. UseShellExecute must be false for
            // the output redirection to work.
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.Service.Auth.exe"), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                // Only the first line is parsed; anything written after it is never read.
                string line = process.StandardOutput.ReadLine();
                process.WaitForExit();
                return BaseDataContract.Deserialize<AuthResult>(line);
            }
        }

        [Fact]
        public void HelperAsksForInteractiveSignInWithoutWaiting()
        {
            // No domain join can be found, so the sign-in window is started and not waited for.
            var result = RunAuth("tenant client http://localhost evtezo.loginuser false");
            Assert.False(result.Result);
            Assert.Equal("Interactive authentication required.", result.Message);
        }

        [Fact]
        public void HelperAnswersWithATokenFromItsCache()
        {
            // A signed-in account with an unexpired token for the resource, as MSAL caches it.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Both cache entries share this account id and environment, so the refresh and access
            // tokens link to the account below.
            string common = "'home_account_id':'uid.utid','environment':'login.microsoftonline.com'";
            // The JSON is written with single quotes and turned into double quotes at the end. The
            // access token's target matches the resource passed below, and it expires 3600 seconds
            // after now, so it is still valid.
            string cache = ("{'Account':{'a':{" + common + ",'realm':'tenant','local_account_id':'uid','username':'user@corp.test','authority_type':'MSSTS'}},"
                + "'RefreshToken':{'r':{" + common + ",'client_id':'client','secret':'refresh','credential_type':'RefreshToken'}},"
                + "'AccessToken':{'t':{" + common + ",'client_id':'client','secret':'cached-token','credential_type':'AccessToken','realm':'tenant',"
                + $"'target':'https://aadrm.com/user_impersonation','cached_at':'{now}','expires_on':'{now + 3600}','extended_expires_on':'{now + 3600}'}}}}}}").Replace('\'', '"');
            // The test assumes the helper reads its token cache from this path and decrypts it
            // with the same DPAPI encryptor, created here without entropy.
            string path = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix", "EVTEZO", "mip_data", "tokenCache.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var dpapi = EVTEZO.Client.Common.EncryptorFactory.CreateDpapi())
                File.WriteAllBytes(path, dpapi.Encrypt(System.Text.Encoding.UTF8.GetBytes(cache)));
            try
            {
                var result = RunAuth("tenant client http://localhost https://aadrm.com false");
                Assert.True(result.Result, result.Message);
                Assert.Equal("cached-token", result.AccessToken);
                Assert.Equal("user@corp.test", result.UserName);
            }
            finally
            {
                // Removed even when an assertion fails, so no cached account is left for later
                // runs.
                File.Delete(path);
            }
        }

        [Fact]
        public void HelperRefusesAnUnknownResourceAndAWrongArgumentCount()
        {
            // A resource the helper doesn't serve is refused, and the message may add more after
            // "Not supported.".
            var unknown = RunAuth("tenant client http://localhost https://graph.microsoft.com false");
            Assert.False(unknown.Result);
            Assert.StartsWith("Not supported.", unknown.Message);

            // Three arguments instead of five.
            var missing = RunAuth("tenant client http://localhost");
            Assert.False(missing.Result);
            Assert.Equal("The parameter is incorrect.", missing.Message);
        }

        [Fact]
        public void SignInWindowRefusesAnEmptyOrMalformedIdAndAnEmptyPassword()
        {
            // The field and method names used through reflection must match the form's private
            // members, or GetField returns null and the test fails.
            using (var form = new AuthForm())
            {
                T Field<T>(string name) => (T)typeof(AuthForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                string SignIn(string id, string password)
                {
                    Field<TextBox>("tbUserId").Text = id;
                    Field<TextBox>("tbUserPassword").Text = password;
                    // The click handler is invoked directly with a null sender. Its verdict is
                    // read back from the error label's text.
                    typeof(AuthForm).GetMethod("BtnLogin_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                    return Field<Label>("lblError").Text;
                }

                Assert.Equal(Program.Strings.ERROR_ID, SignIn("", "secret"));
                // An id whose domain has no dotted part counts as malformed. The password is only
                // checked once the id passes.
                Assert.Equal(Program.Strings.ERROR_ID, SignIn("user@contoso", "secret"));
                Assert.Equal(Program.Strings.ERROR_PASSWORD, SignIn("user@contoso.com", ""));
            }
        }
    }
}
