/*
 * Fetches the agent's policy from the update server and applies it to the shared Configuration,
 * both on a background thread and on manual request. A policy needs an agent id: if AgentId is
 * blank, the agent info is sent to the server first and the returned id is stored. Timing, waking
 * and mutual exclusion work as in FileUpdateManager: the loop waits on _threadReset for _interval
 * ms, _skipProcess skips one pass, and StartProcess/EndProcess let one fetch run at a time. An
 * InitializePolicy of 1 makes the first fetch run at startup and is reset to 0 after a fetch that
 * does not throw.
 */
using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface;

namespace EVTEZO.Client.Service.Lib
{
    internal class PolicyUpdateManager : IDisposable
    {
        private readonly ILogger _logger;

        private readonly Thread _thread;
        private readonly ManualResetEvent _threadReset;
        private readonly Configuration _configuration;

        private volatile int _interval;
        private volatile bool _isRunning;
        private ServiceEndpoint _serviceEndpoint;

        private volatile bool _isProcessing;
        private volatile bool _skipProcess;

        public PolicyUpdateManager(ILogger logger, Configuration configuration, bool withStart = true)
        {
            // This handler accepts a server certificate only when there are no SSL policy errors.
            // It is added to the process-wide callback on every construction.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, errors) =>
            {
                return errors == System.Net.Security.SslPolicyErrors.None;
            };

            _logger = logger;
            _configuration = configuration;
            // This runs while _threadReset is still null, which leaves _skipProcess true, so the
            // loop's first pass does no fetch.
            ChangeInterval(_configuration.PolicyUpdateInterval);
            SetServiceEndpoint(_configuration.ServerEndpoint);

            _threadReset = new ManualResetEvent(false);
            _thread = new Thread(ThreadProcess) { IsBackground = true };

            if (withStart)
            {
                Start();
                // With InitializePolicy 1 the event is signaled right after Start, so the skipped
                // first pass ends its wait at once and the next pass fetches immediately.
                // Otherwise the first fetch comes one interval later. A manual-reset event stays
                // set even if it is signaled before the thread reaches WaitOne.
                if (_configuration.InitializePolicy == 1)
                {
                    _threadReset.Set();
                }
            }
        }

        public void Dispose()
        {
            Stop();
            _threadReset?.Dispose();
        }

        public void Start()
        {
            _logger?.Trace();
            _isRunning = true;
            Task.Run(() =>
            {
                _thread?.Start();
            });
        }

        public void Stop()
        {
            _logger?.Trace();
            _isRunning = false;
            _threadReset?.Set();
            if (_thread?.IsAlive == true) _thread.Join();
        }

        public void SetServiceEndpoint(string serverEndpointAddress)
        {
            var endpoint = new EndpointAddress(serverEndpointAddress);
            var binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            _serviceEndpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(IPolicyUpdateServer)), binding, endpoint);
        }

        public void ChangeInterval(int interval)
        {
            _interval = interval;
            _skipProcess = true;
            _threadReset?.Set();
        }

        /// <summary>
        /// Registers the agent if needed, fetches and applies the policy, then signals the loop
        /// with _skipProcess set so its timer restarts from now without a second fetch. It returns
        /// true unless a step throws. SetAgentInfoAsync only logs a failed registration, so the
        /// result can be true when no policy was fetched.
        /// </summary>
        public async Task<bool> UpdatePolicyAsyncManual()
        {
            _logger.Trace();
            return await Task.Run(() =>
            {
                var result = false;

                StartProcess("UpdatePolicyAsyncManual");

                try
                {
                    if (string.IsNullOrWhiteSpace(_configuration.AgentId))
                    {
                        SetAgentInfoAsync().GetAwaiter().GetResult();
                    }

                    if (!string.IsNullOrWhiteSpace(_configuration.AgentId))
                    {
                        // A channel is opened for each call, so an address set through
                        // SetServiceEndpoint applies here.
                        using (var factory = new ChannelFactory<IPolicyUpdateServer>(_serviceEndpoint))
                        {
                            var serviceProxy = factory.CreateChannel();
                            _configuration.SetConfiguration(serviceProxy.UpdatePolicyAsync(_configuration.AgentId).GetAwaiter().GetResult(), true);
                            ((ICommunicationObject)serviceProxy).Close();
                        }
                        _skipProcess = true;
                        _threadReset.Set();
                    }

                    if (_configuration.InitializePolicy == 1)
                    {
                        _configuration.InitializePolicy = 0;
                    }

                    result = true;
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }

                EndProcess("UpdatePolicyAsyncManual");

                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Same locking as FileUpdateManager.StartProcess: the lock on this instance makes the
        /// check and set happen together, and a second caller polls every second until EndProcess
        /// clears the flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void StartProcess(string caller)
        {
            while (_isProcessing)
            {
                _logger.Debug($"PolicyUpdateManager - Wait ({caller})");
                Thread.Sleep(1000);
            }

            _logger.Debug($"PolicyUpdateManager - Start ({caller})");
            _isProcessing = true;
        }

        private void EndProcess(string caller)
        {
            _logger.Debug($"PolicyUpdateManager - End ({caller})");
            _isProcessing = false;
        }

        /// <summary>
        /// The private helpers log their own errors and do not rethrow, so a failed pass still
        /// reaches EndProcess and the loop keeps its interval.
        /// </summary>
        private void ThreadProcess()
        {
            while (_isRunning)
            {
                if (!_skipProcess)
                {
                    StartProcess("ThreadProcess");
                    try
                    {
                        if (string.IsNullOrWhiteSpace(_configuration.AgentId))
                        {
                            SetAgentInfoAsync().GetAwaiter().GetResult();
                        }

                        if (!string.IsNullOrWhiteSpace(_configuration.AgentId))
                        {
                            UpdatePolicyAsync().GetAwaiter().GetResult();
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e);
                    }
                    EndProcess("ThreadProcess");
                }
                _skipProcess = false;
                // Reset keeps later waits blocking after a signal; a timeout needs no reset.
                if (_threadReset.WaitOne(_interval))
                {
                    _threadReset.Reset();
                }
            }
        }

        /// <summary>
        /// Sends agent info built from the current AgentId, which is blank when called here, and
        /// stores the id the server returns. Exceptions are logged and swallowed, so callers check
        /// AgentId again instead of using the returned value.
        /// </summary>
        private async Task<bool> SetAgentInfoAsync()
        {
            _logger.Trace();
            var result = false;
            try
            {
                var agentInfo = Utils.GetAgentInfo(_configuration.AgentId);

                using (var factory = new ChannelFactory<IPolicyUpdateServer>(_serviceEndpoint))
                {
                    var serviceProxy = factory.CreateChannel();
                    var newAgentId = await serviceProxy.SetAgentInfoAsync(agentInfo).ConfigureAwait(true);
                    _configuration.AgentId = newAgentId;
                    ((ICommunicationObject)serviceProxy).Close();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            return result;
        }

        /// <summary>
        /// Fetches and applies the policy for the stored AgentId. InitializePolicy is cleared only
        /// when the fetch and apply did not throw, because an exception skips the check.
        /// </summary>
        private async Task<bool> UpdatePolicyAsync()
        {
            _logger.Trace();
            var result = false;
            try
            {
                using (var factory = new ChannelFactory<IPolicyUpdateServer>(_serviceEndpoint))
                {
                    var serviceProxy = factory.CreateChannel();
                    _configuration.SetConfiguration(await serviceProxy.UpdatePolicyAsync(_configuration.AgentId).ConfigureAwait(true), true);
                    ((ICommunicationObject)serviceProxy).Close();
                }

                if (_configuration.InitializePolicy == 1)
                {
                    _configuration.InitializePolicy = 0;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            return result;
        }
    }
}
