/*
 * Fetches a user's information from a WCF service over HTTPS and turns the JSON reply into a
 * UserInfo object. The endpoint is built from the configured server address at construction and
 * can be replaced later through SetServiceEndpoint. Each GetUserInfo call opens and closes its own
 * channel and stores a successful result in Data.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using EVTEZO.Client.Common;
using EVTEZO.Client.Service.Lib.DRM;

namespace EVTEZO.Client.Service.Lib
{
    internal class UserInfoUpdater
    {
        private readonly ILogger _logger;
        private readonly Configuration _configuration;

        private ServiceEndpoint _serviceEndpoint;
        
        public UserInfo Data { get; set; }

        public UserInfoUpdater(ILogger logger, Configuration configuration)
        {
            _logger = logger;
            _configuration = configuration;

            SetServiceEndpoint(_configuration.ServerEndpoint);
        }

        /// <summary>
        /// Blocks on the asynchronous service call. If the call or the JSON parsing fails, the
        /// error is logged, null is returned and Data keeps its previous value.
        /// </summary>
        public UserInfo GetUserInfo(string userSid)
        {
            _logger.Trace();
            _logger.Debug("AgentId: " + _configuration.AgentId + ", SID: " + userSid);

            string resultString = null;
            UserInfo data = null;

            try
            {
                using (var factory = new ChannelFactory<IUserInfoServer>(_serviceEndpoint))
                {
                    var client = factory.CreateChannel();
                    resultString = client.GetUserInfo(_configuration.AgentId, userSid).GetAwaiter().GetResult();
                    ((ICommunicationObject)client).Close();
                }

                _logger.Debug(resultString);

                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(resultString)))
                {
                    data = (UserInfo)new DataContractJsonSerializer(typeof(UserInfo)).ReadObject(ms);
                }

                Data = data;
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }

            return data;
        }

        /// <summary>
        /// Builds the address from the policy update address by renaming the service file, so a
        /// path ending in PolicyUpdateServer.svc ends in UserInfoServer.svc instead. A null or
        /// empty address leaves the current endpoint unchanged.
        /// </summary>
        internal void SetServiceEndpoint(string serverEndpointAddress)
        {
            if (!string.IsNullOrEmpty(serverEndpointAddress))
            {
                var address = new EndpointAddress(serverEndpointAddress.Replace("PolicyUpdateServer.svc", "UserInfoServer.svc"));
                var binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
                // Uses transport security only, with no client credential sent.
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

                var contract = ContractDescription.GetContract(typeof(IUserInfoServer));
                _serviceEndpoint = new ServiceEndpoint(contract, binding, address);
            }

        }

    }
}
