/*
 * Keeps the logged-on user's policy-server credentials in a file under ProgramData, encrypted with
 * AES and then DPAPI. Deserialize loads a saved token or an empty one. CheckUser resolves the
 * current SID and user ID, through WMI first and then a native fallback. When the saved data is
 * incomplete, belongs to another user or is over a day old, it asks the policy server for a new
 * "upn||credential" pair and saves the result. An optional UserInfoUpdater then fills in the name
 * and department and saves again.
 */
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service.Lib.DRM;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    [Serializable]
    [DataContract]
    internal class ClientAuthToken
    {
        /// <summary>
        /// Static, so every instance reads and writes the same file. It is not a DataMember, so it
        /// is never written into the JSON.
        /// </summary>
        private static readonly string _filePath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix", "EVTEZO", "EVTEZO.Client.Service.Auth.dat");
        [DataMember]
        public string UserPrincipalName { get; set; }
        [DataMember]
        public string UserSid { get; set; }
        [DataMember]
        public string UserId { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string ClientCredential { get; set; }
        [DataMember]
        public string UserDeptCode { get; set; }
        [DataMember]
        public string UserDeptName { get; set; }
        /// <summary>
        /// The MinValue default makes a freshly created or unreadable token stale, so the first
        /// CheckUser always contacts the server.
        /// </summary>
        [DataMember]
        public DateTime LastUpdateDate { get; set; } = DateTime.MinValue;

        public void Serialize()
        {
            using (var dpapi = Common.EncryptorFactory.CreateDpapi())
            using (var aes = Common.EncryptorFactory.CreateAes256())
            using (var ms = new MemoryStream())
            {
                // Stamped before serializing so the saved copy carries the time of this save.
                LastUpdateDate = DateTime.Now;
                // Only the DataMember properties are written, as JSON, into the memory stream.
                var serializer = new DataContractJsonSerializer(GetType());
                serializer.WriteObject(ms, this);
                var bytes = ms.ToArray();
                // AES is the inner layer and DPAPI the outer one. Deserialize must undo them in
                // the reverse order: DPAPI first, then AES.
                var aesEncrypted = aes.Encrypt(bytes);
                var dpapiEncrypted = dpapi.Encrypt(aesEncrypted);
                File.WriteAllBytes(_filePath, dpapiEncrypted);
            }
        }

        /// <summary>
        /// Builds an HTTPS transport-secured endpoint with no client credential for the
        /// policy-server contract. It passes no UserInfoUpdater, so the name and department fields
        /// are left as they are.
        /// </summary>
        public void CheckUser(string endpoint, string agentId)
        {
            var address = new EndpointAddress(endpoint);
            var binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport)
            {
                Security = { Transport = { ClientCredentialType = HttpClientCredentialType.None } }
            };
            var serviceEndpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(Common.Interface.IPolicyUpdateServer)), binding, address);
            CheckUser(serviceEndpoint, agentId, null);
        }

        public void CheckUser(ServiceEndpoint serviceEndpoint, string agentId, UserInfoUpdater userInfoUpdater)
        {
            // Both lookups return an empty string rather than throwing when no interactive user
            // can be resolved.
            var sid = GetUserSid();
            var userId = GetUserId();
            Common.Logger.Instance.Debug($"SID: {sid}, UID: {userId}");
            // Asks the policy server again when any credential is missing, when a different user
            // is logged on, or when the data is more than a day old. An empty sid does not count
            // as a user change.
            if (string.IsNullOrEmpty(UserPrincipalName) || string.IsNullOrEmpty(UserSid) || string.IsNullOrEmpty(ClientCredential) || (!string.IsNullOrEmpty(sid) && !UserSid.Equals(sid)) || LastUpdateDate < DateTime.Now.AddDays(-1))
            {
                try
                {
                    Common.Logger.Instance.Debug("RequestAuth");
                    using (var factory = new ChannelFactory<Common.Interface.IPolicyUpdateServer>(serviceEndpoint))
                    {
                        var channel = factory.CreateChannel();
                        using (var aes = Common.EncryptorFactory.CreateAes256())
                        {
                            // The same AES instance encrypts the serialized request and decrypts
                            // the server's reply.
                            var request = new RequestAuth { AgentId = agentId, Sid = sid, RequestDate = DateTimeOffset.Now };
                            var result = channel.RequestAuth(aes.Encrypt(request.SerializeToBytes())).GetAwaiter().GetResult();
                            var decrypted = aes.Decrypt(result);
                            // The decrypted reply is expected to be "upn||credential". A reply
                            // without "||" throws IndexOutOfRange, and the general catch below
                            // only logs it.
                            var upnAndCredential = System.Text.Encoding.Default.GetString(decrypted).Split(new[] { "||" }, StringSplitOptions.None);
                            // Split cuts at every "||", and only the first two parts are used. A
                            // credential that itself contains "||" would be truncated.
                            ClientCredential = upnAndCredential[1];
                            UserPrincipalName = upnAndCredential[0];
                        }
                        Common.Logger.Instance.Debug("UPN: " + UserPrincipalName);
                        ((ICommunicationObject)channel).Close();
                    }
                    // The SID and user ID are updated only after a successful reply, so a failed
                    // request leaves the earlier values in place for the next comparison.
                    UserSid = sid;
                    UserId = userId;
                    Serialize();
                }
                catch (EndpointNotFoundException)
                {
                    Common.Logger.Instance.Info("AuthEndpointNotFound : " + sid);
                    // When the server is unreachable, cached credentials are kept for the same
                    // user but dropped when a different user is logged on.
                    if (!string.IsNullOrEmpty(sid) && !string.Equals(UserSid, sid))
                    {
                        Clear();
                    }
                }
                catch (Exception ex)
                {
                    Common.Logger.Instance.Error(ex);
                }
            }
            if (userInfoUpdater != null)
            {
                try
                {
                    // Runs even when the auth request failed, so UserSid may be empty or stale
                    // here.
                    var userInfo = userInfoUpdater.GetUserInfo(UserSid);
                    UserName = userInfo.UserName;
                    UserDeptCode = userInfo.UserDeptCode;
                    UserDeptName = userInfo.UserDeptName;
                    // Saving here stamps LastUpdateDate with the current time, even when the auth
                    // request above failed or was skipped.
                    Serialize();
                }
                catch (Exception ex)
                {
                    Common.Logger.Instance.Error(ex);
                }
            }
        }

        /// <summary>
        /// Empties only the SID, credential and UPN, which are the fields CheckUser tests. UserId,
        /// the name, the department and LastUpdateDate stay in memory.
        /// </summary>
        private void Clear()
        {
            Common.Logger.Instance.Debug("clear auth token.");
            UserSid = string.Empty;
            ClientCredential = string.Empty;
            UserPrincipalName = string.Empty;
            if (File.Exists(_filePath))
            {
                try
                {
                    // A failed delete is ignored. The in-memory fields are already empty, so this
                    // instance still requests new credentials.
                    File.Delete(_filePath);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns an empty string when no interactive user can be resolved. WMI is tried first,
        /// then Utils.GetUserId as a fallback that skips the SYSTEM account.
        /// </summary>
        private static string GetUserSid()
        {
            var sid = string.Empty;
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher("select DomainRole, Domain, UserName from Win32_ComputerSystem"))
                using (var collection = searcher.Get())
                {
                    foreach (var mo in collection)
                    {
                        var userName = ((System.Management.ManagementObject)mo)["UserName"] as string;
                        sid = new NTAccount(userName).Translate(typeof(SecurityIdentifier)).ToString();
                        Common.Logger.Instance.Debug("UserName:" + userName + ", UserSID:" + sid);
                        break;
                    }
                }
            }
            catch { }

            if (string.IsNullOrEmpty(sid))
            {
                try
                {
                    // This comparison with "SYSTEM" is case-sensitive, unlike the one in
                    // GetUserId.
                    var userName = Utils.GetUserId(false);
                    if (!userName.Equals("SYSTEM"))
                    {
                        // Translate turns the account name into its SID string form, such as
                        // "S-1-5-21-…". An unknown account throws and is swallowed, leaving the
                        // SID empty.
                        sid = new NTAccount(userName).Translate(typeof(SecurityIdentifier)).ToString();
                    }
                    Common.Logger.Instance.Debug("Native UserName:" + userName + ", UserSID:" + sid);
                }
                catch { }
            }
            return sid;
        }

        private static string GetUserId()
        {
            var userId = string.Empty;
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher("select DomainRole, Domain, UserName from Win32_ComputerSystem"))
                using (var collection = searcher.Get())
                {
                    foreach (var mo in collection)
                    {
                        // A user name without a backslash makes index 1 throw. The catch below
                        // then hands over to the native fallback.
                        var userName = ((System.Management.ManagementObject)mo)["UserName"] as string;
                        // Keeps only the part after the backslash, so for "CORP\alice" this gives
                        // "alice".
                        userId = userName.Split('\\')[1];
                        break;
                    }
                }
            }
            catch { }

            if (string.IsNullOrEmpty(userId))
            {
                try
                {
                    var userName = Utils.GetUserId(true);
                    // A SYSTEM result, in any letter case, is treated as no user, so userId stays
                    // empty.
                    if (!userName.Equals("SYSTEM", StringComparison.OrdinalIgnoreCase))
                    {
                        userId = userName;
                    }
                }
                catch { }
            }
            Common.Logger.Instance.Debug("Native UserId:" + userId);
            return userId;
        }

        /// <summary>
        /// Any read or decrypt failure yields an empty token, which makes the next CheckUser
        /// request fresh credentials.
        /// </summary>
        public static ClientAuthToken Deserialize()
        {
            try
            {
                if (File.Exists(_filePath))
                {
                    using (var dpapi = Common.EncryptorFactory.CreateDpapi())
                    using (var aes = Common.EncryptorFactory.CreateAes256())
                    {
                        var fileBytes = File.ReadAllBytes(_filePath);
                        // Reverses the layering that Serialize applies: the DPAPI layer is removed
                        // first, then the AES layer.
                        var aesEncrypted = dpapi.Decrypt(fileBytes);
                        using (var ms = new MemoryStream(aes.Decrypt(aesEncrypted)))
                        {
                            var serializer = new DataContractJsonSerializer(typeof(ClientAuthToken));
                            // A file written for a different user or machine context fails to
                            // decrypt here and falls through to the empty token below.
                            return (ClientAuthToken)serializer.ReadObject(ms);
                        }
                    }
                }
            }
            catch { }
            return new ClientAuthToken();
        }
    }
}
