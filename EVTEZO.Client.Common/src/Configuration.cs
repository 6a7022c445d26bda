/*
 * Keeps one lazily created settings object for the process. It starts from built-in defaults and
 * HKLM registry values, then overlays the policy decrypted from the file under ProgramData. A new
 * policy arrives through SetConfiguration, which runs it through the property setters. Each setter
 * compares the value, and some persist to the registry while others raise a ChangedProperty
 * notice. The policy is then encrypted and written back to the same file. ToPolicy rebuilds a
 * PolicyInfo from the raw fields so Save can write the current state, and the interval getters
 * turn stored one-minute counts into milliseconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using EVTEZO.Client.Common.Encryptor;
using EVTEZO.Client.Common.Extensions;
using EVTEZO.Client.Common.Interface.DataContracts;
using Microsoft.Win32;

namespace EVTEZO.Client.Common
{
	/// <summary>
	/// Process-wide settings store. Most values are mirrored in the HKLM key under _baseRegistryPath
	/// or in the encrypted policy file, and listeners are told of changes through ConfigChanged.
	/// </summary>
	internal class Configuration
	{
		/// <summary>
		/// A plain delegate property rather than an event. Until a caller assigns it, every
		/// ?.Invoke in the setters does nothing, and that includes all changes made inside the
		/// constructor.
		/// </summary>
		public ConfigChanged ConfigChanged { get; set; }

		/// <summary>
		/// Created on the first GetInstance call and returned by every later one.
		/// </summary>
		private static Configuration _instance;

		private readonly string _baseRegistryPath;

		private readonly string _configFilePath;

		/// <summary>
		/// Milliseconds per interval count; the constructor sets it to 60000, one minute.
		/// </summary>
		private readonly int _updateIntervalUnit;

		private string _serviceName;

		private string _agentId;

		private int _checkVal;

		private int _agentUpdateState;

		private string _serverEndpoint;

		private int _policyUpdateInterval;

		private int _fileUpdateInterval;

		private int _initializePolicy;

		private int _reportRetentionPeriod;

		private string _lastLogSendDate;

		private int _serviceMonitorInterval;

		private int _watchdogInterval;

		private string _watchdogTargetServiceName;

		private string _watchdogTargetProcessName;

		private string _aadTenantId;

		private string _aadClientId;

		private string _aadRedirectUri;

		private ScanSchedule _scanSchedule;

		private string _scanCondition;

		private List<string> _scanExts;

		private List<string> _scanExcludePaths;

		private string _exportUrl;

		private string _defaultLabelType;

		private string _defaultLabelId;

		private bool _useApproval;

		private bool _useRightClickMenu;

		private bool _useState;

		public string ServiceName
		{
			get
			{
				return _serviceName;
			}
			set
			{
				if (_serviceName != value)
				{
					_serviceName = value;
				}
			}
		}

		public string AgentId
		{
			get
			{
				return _agentId;
			}
			set
			{
				if (_agentId != value)
				{
					_agentId = value;
					// Persisted at once as COMID, which the constructor reads back on the next
					// start.
					Registry.LocalMachine.SetValue(_baseRegistryPath, "COMID", value);
				}
			}
		}

		public int CheckVal
		{
			get
			{
				return _checkVal;
			}
			set
			{
				if (_checkVal != value)
				{
					_checkVal = value;
					// Only memory and the notice change here; the registry copy is reloaded
					// through RefreshCheckVal.
					ConfigChanged?.Invoke(ChangedProperty.CheckVal);
				}
			}
		}

		public int AgentUpdateState
		{
			get
			{
				// Every read reloads the registry value into the field, so the setter's comparison
				// uses the last value read, not just the last value set.
				_agentUpdateState = Registry.LocalMachine.GetValue<int>(_baseRegistryPath, "AgentUpdateState", 0);
				return _agentUpdateState;
			}
			set
			{
				if (_agentUpdateState != value)
				{
					_agentUpdateState = value;
					// Persisted immediately, so the next getter read returns this value.
					Registry.LocalMachine.SetValue(_baseRegistryPath, "AgentUpdateState", value);
				}
			}
		}

		public int ServiceMonitorInterval
		{
			get
			{
				return _serviceMonitorInterval;
			}
			set
			{
				if (_serviceMonitorInterval != value)
				{
					_serviceMonitorInterval = value;
				}
			}
		}

		public int AppCommandServiceHostPort { get; }

		public string ServerEndpoint
		{
			get
			{
				// Callers get the full service address. The field, the SERVER registry value and
				// ToPolicy all keep only the base, so reloading never doubles the suffix.
				return _serverEndpoint + "/PolicyUpdateServer.svc";
			}
			set
			{
				if (_serverEndpoint != value)
				{
					_serverEndpoint = value;
					Registry.LocalMachine.SetValue(_baseRegistryPath, "SERVER", value);
					ConfigChanged?.Invoke(ChangedProperty.ServerEndpoint);
				}
			}
		}

		public int PolicyUpdateInterval
		{
			get
			{
				// The stored value counts in units of _updateIntervalUnit ms. For example, 5 *
				// 60000 = 300000 ms. The product is taken in 64 bits, so zero, negative or
				// oversized values fall back to one unit (60000 ms).
				if ((long)_policyUpdateInterval * _updateIntervalUnit < int.MaxValue && (long)_policyUpdateInterval * _updateIntervalUnit > _updateIntervalUnit)
				{
					return _policyUpdateInterval * _updateIntervalUnit;
				}
				return _updateIntervalUnit;
			}
			set
			{
				// Stores the raw count from the policy; only the getter multiplies it.
				if (_policyUpdateInterval != value)
				{
					_policyUpdateInterval = value;
					ConfigChanged?.Invoke(ChangedProperty.PolicyUpdateInterval);
				}
			}
		}

		public int InitializePolicy
		{
			get
			{
				// Logs on every read as well as on every change.
				Logger.Instance.Info(string.Format("Get InitPolicy: {0}", _initializePolicy));
				return _initializePolicy;
			}
			set
			{
				if (_initializePolicy != value)
				{
					Logger.Instance.Info(string.Format("Set InitPolicy: {0}", value));
					_initializePolicy = value;
					// Only a reset to 0 touches the registry, by deleting INITPOLICY so the next
					// start reads the default 0. Nonzero values live only in memory.
					if (value == 0)
					{
						Registry.LocalMachine.DeleteValue(_baseRegistryPath, "INITPOLICY");
					}
				}
			}
		}

		public int FileUpdateInterval
		{
			get
			{
				// Same conversion as PolicyUpdateInterval. A count of 10 gives 600000 ms, while a
				// count of 0, 1 or one whose product reaches int.MaxValue gives 60000.
				if ((long)_fileUpdateInterval * _updateIntervalUnit < int.MaxValue && (long)_fileUpdateInterval * _updateIntervalUnit > _updateIntervalUnit)
				{
					return _fileUpdateInterval * _updateIntervalUnit;
				}
				return _updateIntervalUnit;
			}
			set
			{
				if (_fileUpdateInterval != value)
				{
					_fileUpdateInterval = value;
					ConfigChanged?.Invoke(ChangedProperty.FileUpdateInterval);
				}
			}
		}

		public int ReportRetentionPeriod
		{
			get
			{
				return _reportRetentionPeriod;
			}
			set
			{
				if (_reportRetentionPeriod != value)
				{
					_reportRetentionPeriod = value;
				}
			}
		}

		public string LastLogSendDate
		{
			get
			{
				return _lastLogSendDate;
			}
			set
			{
				if (_lastLogSendDate != value)
				{
					_lastLogSendDate = value;
					// Persisted as LOGDATE; the constructor default applies only while that value
					// is absent.
					Registry.LocalMachine.SetValue(_baseRegistryPath, "LOGDATE", value);
				}
			}
		}

		public bool UseApproval
		{
			get
			{
				return _useApproval;
			}
			set
			{
				if (_useApproval != value)
				{
					_useApproval = value;
					ConfigChanged?.Invoke(ChangedProperty.UseApproval);
				}
			}
		}

		public bool UseRightClickMenu
		{
			get
			{
				return _useRightClickMenu;
			}
			set
			{
				if (_useRightClickMenu != value)
				{
					_useRightClickMenu = value;
					ConfigChanged?.Invoke(ChangedProperty.UseRightClickMenu);
				}
			}
		}

		public bool UseState
		{
			get
			{
				return _useState;
			}
			set
			{
				if (_useState != value)
				{
					_useState = value;
					ConfigChanged?.Invoke(ChangedProperty.UseState);
				}
			}
		}

		public bool UsePTA { get; }

		public int WatchdogInterval
		{
			get
			{
				return _watchdogInterval;
			}
			set
			{
				if (_watchdogInterval != value)
				{
					_watchdogInterval = value;
				}
			}
		}

		public string WatchdogTargetServiceName
		{
			get
			{
				return _watchdogTargetServiceName;
			}
			set
			{
				if (_watchdogTargetServiceName != value)
				{
					_watchdogTargetServiceName = value;
				}
			}
		}

		public string WatchdogTargetProcessName
		{
			get
			{
				return _watchdogTargetProcessName;
			}
			set
			{
				if (_watchdogTargetProcessName != value)
				{
					_watchdogTargetProcessName = value;
				}
			}
		}

		public string AADTenantId
		{
			get
			{
				return _aadTenantId;
			}
			set
			{
				if (_aadTenantId != value)
				{
					_aadTenantId = value;
				}
			}
		}

		public string AADClientId
		{
			get
			{
				return _aadClientId;
			}
			set
			{
				if (_aadClientId != value)
				{
					_aadClientId = value;
				}
			}
		}

		public string AADRedirectUri
		{
			get
			{
				return _aadRedirectUri;
			}
			set
			{
				if (_aadRedirectUri != value)
				{
					_aadRedirectUri = value;
				}
			}
		}

		public ScanSchedule ScanSchedule
		{
			get
			{
				return _scanSchedule;
			}
			set
			{
				if (_scanSchedule != value)
				{
					_scanSchedule = value;
					ConfigChanged?.Invoke(ChangedProperty.EVTEZOScanSchedule);
				}
			}
		}

		public string ScanCondition
		{
			get
			{
				return _scanCondition;
			}
			set
			{
				if (_scanCondition != value)
				{
					_scanCondition = value;
				}
			}
		}

		public List<string> ScanExts
		{
			get
			{
				return _scanExts;
			}
			set
			{
				// A policy without a list (null) keeps the current one. The list is replaced by
				// reference, not copied.
				if (value != null && !_scanExts.SequenceEqual(value))
				{
					_scanExts = value;
				}
			}
		}

		public List<string> ScanExcludePaths
		{
			get
			{
				return _scanExcludePaths;
			}
			set
			{
				// Same rule as ScanExts: null keeps the current list, and an equal sequence keeps
				// the current instance.
				if (value != null && !_scanExcludePaths.SequenceEqual(value))
				{
					_scanExcludePaths = value;
				}
			}
		}

		public string ExportUrl
		{
			get
			{
				return _exportUrl;
			}
			set
			{
				if (_exportUrl != value)
				{
					_exportUrl = value;
				}
			}
		}

		public string DefaultLabelType
		{
			get
			{
				return _defaultLabelType;
			}
			set
			{
				if (_defaultLabelType != value)
				{
					_defaultLabelType = value;
				}
			}
		}

		public string DefaultLabelId
		{
			get
			{
				return _defaultLabelId;
			}
			set
			{
				if (_defaultLabelId != value)
				{
					_defaultLabelId = value;
				}
			}
		}

		/// <summary>
		/// Not compared on set and raises no notice; it is only carried in and out of the policy.
		/// </summary>
		public bool DecryptDRM { get; set; }

		public string DRMType { get; set; }

		/// <summary>
		/// serviceName matters only on the first call; later calls ignore it and return the
		/// existing instance.
		/// </summary>
		public static Configuration GetInstance(string serviceName = null)
		{
			if (_instance == null)
			{
				_instance = new Configuration(serviceName);
			}
			return _instance;
		}

		/// <summary>
		/// Fills built-in defaults, then registry values, then the saved policy, so each later
		/// source overrides the earlier ones for the fields it carries.
		/// </summary>
		private Configuration(string serviceName)
		{
			_baseRegistryPath = "SOFTWARE\\Landatix\\EVTEZO";
			_configFilePath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\EVTEZO.Client.Service.dat");
			_serviceName = serviceName;
			_serviceMonitorInterval = 1000;
			_watchdogInterval = 5000;
			_watchdogTargetServiceName = "EVTEZO.Client.Service";
			_watchdogTargetProcessName = "EVTEZO.Client.Service";
			AppCommandServiceHostPort = 50222;
			_updateIntervalUnit = 60000;
			// This and the next field are stored as multipliers, not milliseconds. The getter
			// multiplies again, so 60000 * 60000 (and 60 * 60000 * 60000) is out of range and
			// falls back to one unit until a policy supplies a small count.
			_policyUpdateInterval = _updateIntervalUnit;
			_fileUpdateInterval = 60 * _updateIntervalUnit;
			_reportRetentionPeriod = 7;
			// Missing key or missing value yields the given default through the
			// RegistryKeyExtensions.GetValue overloads.
			_agentId = Registry.LocalMachine.GetValue(_baseRegistryPath, "COMID", "");
			_checkVal = Registry.LocalMachine.GetValue<int>(_baseRegistryPath, "CheckVal", 0);
			_agentUpdateState = Registry.LocalMachine.GetValue<int>(_baseRegistryPath, "AgentUpdateState", 0);
			_serverEndpoint = Registry.LocalMachine.GetValue(_baseRegistryPath, "SERVER", "https://server.example/EVTEZO/Policy");
			_initializePolicy = Registry.LocalMachine.GetValue<int>(_baseRegistryPath, "INITPOLICY", 0);
			_lastLogSendDate = Registry.LocalMachine.GetValue(_baseRegistryPath, "LOGDATE", "19990101000000");
			// ConfigChanged is still null here, so these setter calls only assign the fields.
			UseApproval = false;
			UseRightClickMenu = true;
			UseState = true;
			// PTA stays on unless USEPTA holds a value other than 1, and it cannot change for the
			// life of the instance.
			UsePTA = Registry.LocalMachine.GetValue(_baseRegistryPath, "USEPTA", 1) == 1;
			// Applies the LogLevel registry value to the shared logger during construction.
			RefreshLogLevel();
			_aadTenantId = "YOUR_AAD_TENANT_ID";
			_aadClientId = "YOUR_AAD_CLIENT_ID";
			_aadRedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient";
			_scanSchedule = new ScanSchedule();
			_scanCondition = "protect";
			_scanExts = new List<string>();
			_scanExcludePaths = new List<string>
			{
				"%WINDIR%",
				"%ProgramData%",
				"%ProgramFiles%",
				"%ProgramFiles(x86)%",
				"%APPDATA%"
			};
			_exportUrl = "https://server.example/APPROVAL/";
			_defaultLabelType = "None";
			_defaultLabelId = null;
			DRMType = "MARKANY";
			try
			{
				if (File.Exists(_configFilePath))
				{
					// Uses the same CreateAes256 defaults as Save, so the file is read back with
					// the settings it was written with.
					using (IEncryptor encryptor = EncryptorFactory.CreateAes256())
					{
						byte[] bytes = File.ReadAllBytes(_configFilePath);
						PolicyInfo policyInfo = BaseDataContract.Deserialize<PolicyInfo>(encryptor.Decrypt(bytes));
						// serialize: false skips both the label-reset check and the save, so
						// loading neither rewrites the file nor raises ResetJournalState. The
						// ServerEndpoint setter can still write SERVER when the file's address
						// differs from the registry's.
						SetConfiguration(policyInfo, serialize: false);
					}
				}
			}
			catch (Exception exception)
			{
				// A corrupt file or a failing setter is logged and swallowed. The instance keeps
				// its defaults plus any fields applied before the failure.
				Logger.Instance.Trace();
				Logger.Instance.Error(exception);
			}
		}

		/// <summary>
		/// Creates the directory when absent, serializes with Encoding.Default, encrypts, and
		/// overwrites the whole file.
		/// </summary>
		public void Save(PolicyInfo policyInfo)
		{
			string directoryName = Path.GetDirectoryName(_configFilePath);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			using (IEncryptor encryptor = EncryptorFactory.CreateAes256())
			{
				File.WriteAllBytes(_configFilePath, encryptor.Encrypt(Encoding.Default.GetBytes(policyInfo.Serialize())));
			}
		}

		public void Save()
		{
			// Writes the current settings as rebuilt by ToPolicy.
			Save(ToPolicy());
		}

		public PolicyInfo ToPolicy()
		{
			// Uses raw fields, so intervals go out as counts and the endpoint without its suffix,
			// which is the form SetConfiguration expects back. Lists and schedule are passed by
			// reference.
			return new PolicyInfo
			{
				ServerEndpoint = _serverEndpoint,
				PolicyUpdateInterval = _policyUpdateInterval,
				FileUpdateInterval = _fileUpdateInterval,
				AadTenantId = _aadTenantId,
				AadClientId = _aadClientId,
				AadRedirectUri = _aadRedirectUri,
				Schedule = _scanSchedule,
				ScanCondition = _scanCondition,
				ScanExts = _scanExts,
				ExceptedPath = _scanExcludePaths,
				ExportUrl = _exportUrl,
				DefaultLabelType = _defaultLabelType,
				DefaultLabelId = _defaultLabelId,
				DecryptDRM = DecryptDRM,
				ReportRetentionPeriod = _reportRetentionPeriod,
				UseApproval = _useApproval,
				UseRightClickMenu = _useRightClickMenu,
				UseState = _useState
			};
		}

		public void RefreshCheckVal()
		{
			// Goes through the CheckVal setter, so a notice fires only when the registry value
			// differs from the cached one.
			CheckVal = Registry.LocalMachine.GetValue<int>(_baseRegistryPath, "CheckVal", 0);
		}

		public void RefreshLogLevel()
		{
			// Default 2 writes Info and above; the logger is touched only when the level actually
			// differs.
			int logLevel = Registry.LocalMachine.GetValue(_baseRegistryPath, "LogLevel", 2);
			if (Logger.Instance.Level != logLevel)
			{
				Logger.Instance.Level = logLevel;
			}
		}

		/// <summary>
		/// Applies a policy field by field through the setters. With serialize true, it first
		/// checks for a label change and finally saves the policy to the encrypted file.
		/// </summary>
		public void SetConfiguration(PolicyInfo policyInfo, bool serialize = true)
		{
			// Logs the whole serialized policy before any field is applied.
			Logger.Instance.Info(policyInfo.Serialize());
			Logger.Instance.Trace();
			try
			{
				if (serialize)
				{
					// A label change is a different type, or the same CUSTOM type (any case) with
					// a different id. For example, CUSTOM/A to CUSTOM/B raises ResetJournalState,
					// but None/A to None/B does not. It runs before the setters so it compares
					// against the old values.
					bool labelChanged = DefaultLabelType != policyInfo.DefaultLabelType;
					if (!labelChanged && string.Equals(DefaultLabelType, "CUSTOM", StringComparison.InvariantCultureIgnoreCase) && DefaultLabelId != policyInfo.DefaultLabelId)
					{
						labelChanged = true;
					}
					if (labelChanged)
					{
						ConfigChanged?.Invoke(ChangedProperty.ResetJournalState);
					}
				}
				// Each setter raises its own notice only on a real change. An exception partway
				// through leaves earlier fields applied and later ones untouched, and goes on to
				// the caller without saving the file.
				ServerEndpoint = policyInfo.ServerEndpoint;
				PolicyUpdateInterval = policyInfo.PolicyUpdateInterval;
				FileUpdateInterval = policyInfo.FileUpdateInterval;
				AADTenantId = policyInfo.AadTenantId;
				AADClientId = policyInfo.AadClientId;
				AADRedirectUri = policyInfo.AadRedirectUri;
				ScanSchedule = policyInfo.Schedule;
				ScanCondition = policyInfo.ScanCondition;
				ScanExts = policyInfo.ScanExts;
				ScanExcludePaths = policyInfo.ExceptedPath;
				ExportUrl = policyInfo.ExportUrl;
				DefaultLabelType = policyInfo.DefaultLabelType;
				DefaultLabelId = policyInfo.DefaultLabelId;
				DecryptDRM = policyInfo.DecryptDRM;
				ReportRetentionPeriod = policyInfo.ReportRetentionPeriod;
				UseApproval = policyInfo.UseApproval;
				UseRightClickMenu = policyInfo.UseRightClickMenu;
				UseState = policyInfo.UseState;
			}
			catch (Exception exception)
			{
				Logger.Instance.Error(exception);
				throw;
			}
			// Reached only when every setter succeeded, since failures are rethrown above.
			if (serialize)
			{
				Save(policyInfo);
			}
		}
	}
}
