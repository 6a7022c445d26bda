using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using Microsoft.InformationProtection;
using System;
using System.Diagnostics;
using System.IO;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    /// <summary>
    /// Signs in as the user through the sign-in helper EVTEZO.Client.Service.Auth.exe beside the
    /// service, which prints one AuthResult. The user name of the last successful sign-in is kept.
    /// </summary>
    public class AuthDelegateImpl : IAuthDelegate
    {
        private readonly string _clientId;
        private readonly string _tenantId;

        public string UserPrincipalName { get; set; }

        public AuthDelegateImpl(string clientId, string tenantId)
        {
            _clientId = clientId;
            _tenantId = tenantId;
        }

        public string AcquireToken(Identity identity, string authority, string resource, string claims)
        {
            return AcquireToken(resource, false);
        }

        /// <summary>
        /// Throws with the helper's message when its result is false.
        /// </summary>
        public string AcquireToken(string resource, bool waitForInteractive)
        {
            var authExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.Service.Auth.exe");
            using (var process = new Process())
            {
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = authExe,
                    Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" {4}", _tenantId, _clientId, Configuration.GetInstance().AADRedirectUri, resource, waitForInteractive ? "true" : "false"),
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                process.Start();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                var authResult = BaseDataContract.Deserialize<AuthResult>(output.Trim());
                if (!authResult.Result)
                {
                    throw new Exception(authResult.Message);
                }
                UserPrincipalName = authResult.UserName;
                return authResult.AccessToken;
            }
        }
    }
}
