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
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.Service.Auth.exe"), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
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
        public void HelperRefusesAnUnknownResourceAndAWrongArgumentCount()
        {
            var unknown = RunAuth("tenant client http://localhost https://graph.microsoft.com false");
            Assert.False(unknown.Result);
            Assert.StartsWith("Not supported.", unknown.Message);

            var missing = RunAuth("tenant client http://localhost");
            Assert.False(missing.Result);
            Assert.Equal("The parameter is incorrect.", missing.Message);
        }

        [Fact]
        public void SignInWindowRefusesAnEmptyOrMalformedIdAndAnEmptyPassword()
        {
            using (var form = new AuthForm())
            {
                T Field<T>(string name) => (T)typeof(AuthForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                string SignIn(string id, string password)
                {
                    Field<TextBox>("tbUserId").Text = id;
                    Field<TextBox>("tbUserPassword").Text = password;
                    typeof(AuthForm).GetMethod("BtnLogin_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                    return Field<Label>("lblError").Text;
                }

                Assert.Equal(Program.Strings.ERROR_ID, SignIn("", "secret"));
                Assert.Equal(Program.Strings.ERROR_ID, SignIn("user@contoso", "secret"));
                Assert.Equal(Program.Strings.ERROR_PASSWORD, SignIn("user@contoso.com", ""));
            }
        }
    }
}
