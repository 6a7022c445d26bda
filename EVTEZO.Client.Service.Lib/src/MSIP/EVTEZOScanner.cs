/*
 * Scans NTFS volumes for files that match the configured extensions, applies a sensitivity label
 * to them through the Microsoft Information Protection SDK, then stores and uploads a scan report.
 * Initialize must run before StartScan, because it builds everything the later steps read: the MIP
 * context, profile and file engine, the authentication delegate, the DRM handlers, and the
 * normalized extension and exclude lists. StartScan picks a fast, full or custom scan. Each one
 * collects candidate UsnEntry items through the journal helper with FileFilter as the predicate,
 * hands them to ScannerProcess for decryption and labeling, and finishes in ProcessReport. The
 * scheduler's shared ScanStatus is polled between steps, and the journal state helper carries
 * per-volume positions and a list of files to retry from one run to the next.
 */
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service.Lib.DRM;
using EVTEZO.Client.Service.Lib.FileHelper;
using EVTEZO.Client.Service.Lib.UsnJournal;
using EVTEZO.Client.Service.Lib.Win32;
using Microsoft.InformationProtection;
using Microsoft.InformationProtection.Exceptions;
using Microsoft.InformationProtection.File;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics;
using LabelNotFoundException = Microsoft.InformationProtection.Exceptions.LabelNotFoundException;

namespace EVTEZO.Client.Service.Lib.MSIP
{
    /// <summary>
    /// Owns the MIP context, profile and engine that Initialize creates, and releases them in
    /// Dispose. One instance keeps state across scans: the exclude list, the scanned counter and
    /// the last custom target directory.
    /// </summary>
    class EVTEZOScanner : IDisposable
    {
        #region Constant
        /// <summary>
        /// Multiplier for the journal creation arguments. 1000 units gives 1,024,000 and 16 units
        /// gives 16,384 in every CreateUsnJournal call below.
        /// </summary>
        private const int _sizeUnitLength = 1024;
        /// <summary>
        /// Access mask passed to the raw CreateFile call used for long paths, in place of the
        /// FileAccess.Read that File.Open takes.
        /// </summary>
        private const uint _fileGenericRead = 0x120089;
        /// <summary>
        /// Both attribute values are cast from raw numbers because FileAttributes has no members
        /// for them. FileFilter tests them with a mask and an equality check and skips files that
        /// carry either one.
        /// </summary>
        private const FileAttributes _fileAttributeRecallOnOpen = (FileAttributes)0x40000;
        private const FileAttributes _fileAttributeRecallOnDataAccess = (FileAttributes)0x400000;
        /// <summary>
        /// These HRESULTs are matched against Exception.HResult in ScannerProcess. The
        /// unspecified-error and sharing-violation codes queue the file for another run. The
        /// file-not-found and not-supported codes count as plain failures.
        /// </summary>
        private const int _hrUnspecifiedError = unchecked((int)0x80004005);
        private const int _hrSharingViolation = unchecked((int)0x80070020);
        private const int _hrFileNotFound = unchecked((int)0x80070002);
        private const int _hrNotSupported = unchecked((int)0x80131515);
        private readonly ILogger _logger;
        private readonly Configuration _configuration;
        private readonly UserInfoUpdater _userInfoUpdater;
        private readonly string _localStoragePath;
        /// <summary>
        /// DRM handlers. The list may be null, and Initialize, FileFilter and ScannerProcess each
        /// check for that before using it.
        /// </summary>
        private readonly List<IDRM> _drm;
        /// <summary>
        /// True when the NAS registry value is 1. A file whose DRM removal fails is then copied to
        /// a mirrored path before it is queued for retry.
        /// </summary>
        private readonly bool _useCopyDRMFailed;
        /// <summary>
        /// Cache mode handed to the MIP file profile in Initialize. It is read once from the
        /// registry in the constructor.
        /// </summary>
        private readonly CacheStorageType _cacheStorageType;
        #endregion

        #region Field
        /// <summary>
        /// Passed to every SetLabel call. Initialize replaces the constructor's value with one that
        /// has no justification message.
        /// </summary>
        private LabelingOptions _labelingOptions;
        private ProtectionSettings _protectionSettings;
        private AuthDelegateImpl _authDelegate;
        private AuthDelegateClient _authDelegateClient;
        private ApplicationInfo _applicationInfo;
        private ClientAuthToken _clientAuthToken;
        /// <summary>
        /// Lowercase extensions that are committed even when the chosen label applies no
        /// protection. SetLabel compares them with the lowercased output extension.
        /// </summary>
        private readonly List<string> _labelOnlyExts;
        /// <summary>
        /// Maps a lowercase source extension to the extension used once protection is applied.
        /// Where key and value are equal the name is kept; others are renamed, such as .jpg to
        /// .pjpg. A protected file whose extension is absent here gets .pfile appended.
        /// </summary>
        private readonly Dictionary<string, string> _protectWithExts;
        private MipContext _mipContext;
        private IFileProfile _fileProfile;
        private IFileEngine _fileEngine;
        /// <summary>
        /// Holds the per-volume journal positions, keyed by volume serial number, and the list of
        /// files to retry. It is reloaded at the start of each scan and written by Save.
        /// </summary>
        private readonly NtfsUsnJournalStateHelper _ntfsUsnJournalState;
        /// <summary>
        /// Initialize fills this with a dot plus the uppercased configured extension, so docx
        /// becomes .DOCX. That form matches FileFilter's uppercased Path.GetExtension result.
        /// </summary>
        private readonly List<string> _targetExts;
        /// <summary>
        /// Holds uppercased prefixes that end in a backslash. Each scan also appends the
        /// $Recycle.Bin folder of every drive it visits.
        /// </summary>
        private readonly List<string> _excludePaths;
        /// <summary>
        /// Built by SetServiceEndpoint. It is used by the PTA user check and by the report upload
        /// channel.
        /// </summary>
        private ServiceEndpoint _serviceEndpoint;
        /// <summary>
        /// A custom scan sets this with a trailing backslash. FileFilter reads it only while the
        /// scan type is CustomScan.
        /// </summary>
        private string _targetDirectory;
        /// <summary>
        /// Running total handed to ScanStatus.NotifyScanned. No method here resets it, so it keeps
        /// counting across every scan made by this instance.
        /// </summary>
        private int _scannedCount;
        #endregion

        #region Constructor
        /// <summary>
        /// EVTEZO Scanner 생성자
        /// </summary>
        /// <param name="logger">Logger Class</param>
        /// <param name="configuration">설정 파일</param>
        /// <param name="userInfoUpdater">PTA 사용자 정보</param>
        /// <param name="drm">RMS SDK</param>
        public EVTEZOScanner(ILogger logger, Configuration configuration, UserInfoUpdater userInfoUpdater,
            List<IDRM> drm = null)
        {
            // This callback sits on ServicePointManager, so it affects every HTTP connection in
            // the process. It accepts a server certificate only when there are no SSL policy
            // errors. Each new instance adds one more handler to the static event.
            ServicePointManager.ServerCertificateValidationCallback +=
                (sender, certificate, chain, errors) =>
                {
                    return errors == SslPolicyErrors.None;
                };
            _logger = logger;
            _configuration = configuration;
            _userInfoUpdater = userInfoUpdater;
            // Working storage for the MIP SDK, placed under the ProgramData folder. It must exist
            // before Initialize passes it to MipConfiguration, which is why it is created just
            // below if missing.
            _localStoragePath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\mip_data");
            // Runs in the constructor because the PTA user check in Initialize needs the endpoint
            // to exist already.
            SetServiceEndpoint(_configuration.ServerEndpoint);
            if (!Directory.Exists(_localStoragePath))
            {
                Directory.CreateDirectory(_localStoragePath);
            }
            // Kept as passed in. Initialize later resets and initializes each handler.
            _drm = drm;
            _ntfsUsnJournalState = new NtfsUsnJournalStateHelper();

            // 검색 대상 확장자
            _targetExts = new List<string>();
            // Both lists stay empty until Initialize fills them. A scan run before then matches no
            // extension, so FileFilter rejects every entry.
            _excludePaths = new List<string>();

            // Label Only
            _labelOnlyExts = new List<string>
            {
                ".doc",
                ".docm",
                ".docx",
                ".dot",
                ".dotm",
                ".dotx",
                ".mpp",
                ".mpt",
                ".pot",
                ".potm",
                ".potx",
                ".pps",
                ".ppsm",
                ".ppsx",
                ".ppt",
                ".pptm",
                ".pptx",
                ".psd",
                ".vdw",
                ".vsd",
                ".vsdm",
                ".vsdx",
                ".vss",
                ".vssm",
                ".vssx",
                ".vst",
                ".vstm",
                ".vstx",
                ".xls",
                ".xlsb",
                ".xlt",
                ".xlsm",
                ".xlsx",
                ".xltm",
                ".xltx",
                ".xps",
                ".oxps",
                ".pdf",
                ".gif",
                ".jfi",
                ".jfif",
                ".jif",
                ".jpe",
                ".jpeg",
                ".jpg",
                ".tif",
                ".tiff",
                ".png"
            };

            // Protect With
            _protectWithExts = new Dictionary<string, string>
            {
                {".doc", ".doc"},
                {".docm", ".docm"},
                {".docx", ".docx"},
                {".dot", ".dot"},
                {".dotm", ".dotm"},
                {".dotx", ".dotx"},
                {".pot", ".pot"},
                {".potm", ".potm"},
                {".potx", ".potx"},
                {".pps", ".pps"},
                {".ppsm", ".ppsm"},
                {".ppsx", ".ppsx"},
                {".ppt", ".ppt"},
                {".pptm", ".pptm"},
                {".pptx", ".pptx"},
                {".vsdm", ".vsdm"},
                {".vsdx", ".vsdx"},
                {".vssm", ".vssm"},
                {".vssx", ".vssx"},
                {".vstm", ".vstm"},
                {".vstx", ".vstx"},
                {".xls", ".xls"},
                {".xlsb", ".xlsb"},
                {".xlt", ".xlt"},
                {".xlsm", ".xlsm"},
                {".xlsx", ".xlsx"},
                {".xltm", ".xltm"},
                {".xltx", ".xltx"},
                {".xps", ".xps"},
                {".pdf", ".pdf"},
                {".bmp", ".pbmp"},
                {".gif", ".pgif"},
                {".jfi", ".pjfi"},
                {".jfif", ".pjfif"},
                {".jif", ".pjif"},
                {".jpe", ".pjpe"},
                {".jpeg", ".pjpeg"},
                {".jpg", ".pjpg"},
                {".tif", ".ptif"},
                {".tiff", ".ptiff"},
                {".txt", ".ptxt"},
                {".xml", ".pxml"},
                {".png", ".ppng"}
            };

            // 옵션 초기화
            _labelingOptions = new LabelingOptions()
            {
                AssignmentMethod = AssignmentMethod.Privileged,
                IsDowngradeJustified = true,
                JustificationMessage = "AIP Plus Client"
            };

            // Empty protection settings. Initialize recreates this object, just as it recreates
            // the labeling options.
            _protectionSettings = new ProtectionSettings();

            //CopyDRMFailed 예외 처리
            _useCopyDRMFailed = RegistryKeyExtensions.GetValue(Registry.LocalMachine, @"SOFTWARE\Landatix\EVTEZO", "NAS", 0) == 1;
            //CacheStorageType 설정
            string type = RegistryKeyExtensions.GetValue(Registry.LocalMachine, @"SOFTWARE\Landatix\EVTEZO", "CacheStorageType", "ONDISKENCRYPTED").ToUpperInvariant();
            // The registry value is uppercased first, so matching ignores case. When the value is
            // missing, the fallback argument ONDISKENCRYPTED applies. Any unrecognized text falls
            // to the default case and selects InMemory rather than that fallback.
            switch (type)
            {
                case "INMEMORY":
                    _cacheStorageType = CacheStorageType.InMemory;
                    break;
                case "ONDISK":
                    _cacheStorageType = CacheStorageType.OnDisk;
                    break;
                case "ONDISKENCRYPTED":
                    _cacheStorageType = CacheStorageType.OnDiskEncrypted;
                    break;
                default:
                    _cacheStorageType = CacheStorageType.InMemory;
                    break;
            }
      

        }
        #endregion

        #region SetServiceEndpoint

        /// <summary>
        /// 서비스 엔드포인트 설정
        /// </summary>
        /// <param name="serverEndpointAddress">서비스 엔드포인트 주소</param>
        public void SetServiceEndpoint(string serverEndpointAddress)
        {
            // Builds an HTTPS binding with transport security and no client credential, bound to
            // the IPolicyUpdateServer contract. Calling this again replaces the endpoint, and only
            // channels created afterwards use the new address.
            EndpointAddress endpoint = new EndpointAddress(serverEndpointAddress);
            BasicHttpsBinding binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            // Create the endpoint with the proper bindings
            _serviceEndpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(IPolicyUpdateServer)),
                binding, endpoint);
        }
        #endregion

        #region Initialize
        /// <summary>
        /// 초기화
        /// </summary>
        public void Initialize()
        {
            // The executing assembly's version becomes the application version reported to MIP.
            var assemblyName = Assembly.GetExecutingAssembly().GetName();
            _applicationInfo = new ApplicationInfo
            {
                ApplicationId = _configuration.AADClientId,
                ApplicationName = "AIP Plus Client",
                ApplicationVersion = assemblyName.Version.ToString()
            };

            _labelingOptions = new LabelingOptions()
            {
                AssignmentMethod = AssignmentMethod.Privileged,
                IsDowngradeJustified = true
            };

            _protectionSettings = new ProtectionSettings();

            //로그인 인증 초기화
            if (_configuration.UsePTA)
            {
                // PTA mode. The stored client token is loaded and checked against the server for
                // this agent, and only then does its credential build the auth delegate. An
                // exception here ends Initialize before any MIP object is created.
                _clientAuthToken = ClientAuthToken.Deserialize();
                _clientAuthToken.CheckUser(_serviceEndpoint, _configuration.AgentId, _userInfoUpdater);
                _authDelegateClient = new AuthDelegateClient(_configuration.AADClientId, _configuration.AADTenantId, _clientAuthToken.ClientCredential);
            }
            else
            {
                // Without PTA, the delegate is built only from the configured client and tenant
                // IDs.
                _authDelegate = new AuthDelegateImpl(_configuration.AADClientId, _configuration.AADTenantId);
            }

            //DRM 초기화
            if (_drm != null)
            {
                // Each handler is marked uninitialized and given the PTA user's SID before its
                // Initialize call; the SID is null without PTA. Because of the reset, calling this
                // method again re-initializes every handler.
                _drm?.ForEach((d) =>
                {
                    d.Initialized = false;
                    d.UserSid = _clientAuthToken?.UserSid;
                    d.Initialize();
                });
            }

            // MIP must be initialized for the File component before a context can exist. The next
            // three steps then run in a fixed order, context, profile and engine, because each one
            // needs the object made before it.
            MIP.Initialize(MipComponent.File, null);

            // 환경설정
            var mipConfiguration = new MipConfiguration(
                    _applicationInfo,
                    _localStoragePath,
                    LogLevel.Trace,
                    false);

            // Context 생성
            _mipContext = MIP.CreateMipContext(mipConfiguration);

            // The profile loads synchronously by blocking on the task. CanCacheLicenses lets the
            // SDK reuse licenses between files.
            _fileProfile = MIP.LoadFileProfileAsync(new FileProfileSettings(_mipContext, _cacheStorageType, new ConsentDelegateImpl())
            {
                CanCacheLicenses = true
            }).GetAwaiter().GetResult();

            //Sensitivity Label 확인
            if (_configuration.UsePTA)
            {
                // PTA mode. The engine uses the token's user principal name as both its identity
                // and delegated email, and a policy auth token is acquired right after the engine
                // is added.
                _fileEngine = _fileProfile.AddEngineAsync(new FileEngineSettings(_clientAuthToken.UserPrincipalName, _authDelegateClient, "", Thread.CurrentThread.CurrentUICulture.Name)
                {
                    Cloud = Cloud.Commercial,
                    DelegatedUserEmail = _clientAuthToken.UserPrincipalName
                }).GetAwaiter().GetResult();
                _fileProfile.AcquirePolicyAuthToken(Cloud.Commercial, _authDelegateClient);
            }
            else
            {
                // Non-PTA mode adds the engine with a fixed identity string and the AAD auth
                // delegate.
                _fileEngine = _fileProfile.AddEngineAsync(new FileEngineSettings("00000000-0000-0000-0000-000000000000", _authDelegate, "", Thread.CurrentThread.CurrentUICulture.Name)
                {
                    Cloud = Cloud.Commercial
                }).GetAwaiter().GetResult();
            }

            // 검색 대상 확장자
            _configuration.ScanExts.ForEach((ext) =>
            {
                // This appends to the existing list, so calling Initialize twice adds duplicate
                // entries. FileFilter only uses Contains on the list, so the duplicates do not
                // change its result.
                _targetExts.Add("." + ext.ToUpperInvariant());
            });

            // 제외 경로
            List<string> excludePathList = new List<string>();
            // Each configured exclude path becomes an uppercased prefix ending in a backslash. The
            // literal %APPDATA%, in any case, expands to the APPDATA folder of every local profile
            // instead of the service account's own variable.
            _configuration.ScanExcludePaths.ForEach((path) =>
            {
                if (path.Equals("%APPDATA%", StringComparison.InvariantCultureIgnoreCase))
                {
                    using (var profileListKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList"))
                    {
                        foreach (var profileSid in profileListKey.GetSubKeyNames())
                        {
                            using var profileKey = profileListKey.OpenSubKey(profileSid);
                            // A profile without a ProfileImagePath value gets the empty default
                            // and is skipped.
                            var profileImagePath = profileKey.GetValue("ProfileImagePath", "").ToString();
                            if (!string.IsNullOrEmpty(profileImagePath))
                            {

                                // ProfileImagePath can contain variables such as %SystemDrive%, so
                                // it is expanded before the join.
                                var userAppDataPath = Path.Combine(Environment.ExpandEnvironmentVariables(profileImagePath), "APPDATA") + "\\";
                                excludePathList.Add(userAppDataPath.ToUpperInvariant());
                            }
                        }
                    }
                }
                else
                {
                    var excludePath = Environment.ExpandEnvironmentVariables(path);
                    // The trailing backslash keeps an exclusion of C:\TEMP from also matching
                    // C:\TEMPLATES\ in FileFilter's prefix test.
                    excludePath = excludePath.EndsWith("\\", StringComparison.InvariantCulture) ? excludePath : excludePath + "\\";
                    excludePathList.Add(excludePath.ToUpperInvariant());
                }
            });
            excludePathList.ForEach(path =>
            {
                // Drops any path already covered by a shorter prefix. Given C:\DATA\ and
                // C:\DATA\OLD\, only C:\DATA\ is kept. Identical entries are not shorter than each
                // other, so duplicates are all kept.
                if (!excludePathList.Any(x => x.Length < path.Length && path.StartsWith(x, StringComparison.InvariantCulture)))
                {
                    _excludePaths.Add(path);
                }
            });
            var labels = _fileEngine.SensitivityLabels;
        }
        #endregion

        /// <summary>
        /// Reads the scheduler's running state, which is separate from the ScanStatus.StopRequested
        /// flag that the scan loops poll.
        /// </summary>
        public bool IsStopRequested()
        {
            return EVTEZOScheduler.ScanStatus.RunningState == ScanRunningState.Stopping;
        }
        // 기본레이블 얻기
        public Label GetDefaultSensitivityLabel()
        {
            // Returns null until Initialize has created the engine.
            return _fileEngine?.DefaultSensitivityLabel;
        }


        #region StartScan - 스캔시작
        public void StartScan()
        {
            // Any exception from the chosen scan is logged here and not rethrown, so the caller
            // sees a normal return. This includes a missing custom path.
            try
            {
                //AAD인 경우 인증이 없으면 오류
                if (_configuration.UsePTA || !string.IsNullOrEmpty(_authDelegate.AcquireToken("evtezo.loginuser", false)))
                {
                    // Without PTA, the condition above asks the auth delegate for a token first.
                    // If the token is empty, no scan runs and nothing is logged. With PTA that
                    // check is skipped. A scan type not listed in this switch does nothing.
                    switch (EVTEZOScheduler.ScanStatus.ScanType)
                    {
                        case ScanType.FastScan:
                            StartFastScan();
                            break;
                        case ScanType.FullScan:
                            StartFullScan();
                            break;
                        case ScanType.CustomScan:
                            // A custom scan needs a path. An empty one throws, and the catch below
                            // logs it.
                            if (string.IsNullOrEmpty(EVTEZOScheduler.ScanStatus.CustomScanPath))
                            {
                                throw new ArgumentNullException("CustomScanPath");
                            }

                            StartCustomScan_V2(EVTEZOScheduler.ScanStatus.CustomScanPath);
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }
        #endregion

        #region StartFastScan - 빠른 스캔

        /// <summary>
        /// Incremental scan. It reads only journal changes made since the positions saved by the
        /// last completed fast or full scan, and falls back to full enumeration on any volume where
        /// that is not possible.
        /// </summary>
        private void StartFastScan()
        {
            _logger.Trace("");
            // The counts and the default label name start empty. ProcessFastScan and
            // ScannerProcess fill them in later.
            var scanResult = new ScanResult
            {
                ScanInfo = new ScanResultInfo
                {
                    MachineName = Environment.MachineName,
                    UserPrincipalName = _configuration.UsePTA ? _clientAuthToken.UserPrincipalName : _authDelegate.UserPrincipalName,
                    ScanDate = EVTEZOScheduler.ScanStatus.ScanStartDate,
                    ScanType = EVTEZOScheduler.ScanStatus.ScanType.ToString(),
                    FileCount = 0,
                    FileCountDRM = 0,
                    DefaultLabelType = _configuration.DefaultLabelType,
                    DefaultLabelName = string.Empty
                },
                Records = new List<ScanResultRecord>()
            };
            // Each stop check returns before the later steps run. A stop seen before Save leaves
            // the old journal positions on disk, so the next run reads the same changes again.
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            LoadPrevUsnJournalState();
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            //1. Job 검색
            var items = ProcessFastScan(scanResult);
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            //2. Scan 실행
            if (ScannerProcess(items, scanResult))
            {
                // Save and the report run only when ScannerProcess returned true. An aborted run,
                // from a stop or a zero-byte commit, therefore does not advance the journal or
                // persist the retry list.
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;
                //3. UsnJournal 상태 저장
                _ntfsUsnJournalState.Save();
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;

                //4. 리포트 전송
                ProcessReport(scanResult);
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            }
        }

        /// <summary>
        /// Collects changed files on every NTFS volume. The stored position for the volume's serial
        /// number decides the route: a stored, valid position reads journal records since that
        /// point, and anything else enumerates the whole volume. FileFilter runs on each record, so
        /// only files that need work come back, and NotifyScanned reports progress as records are
        /// read.
        /// </summary>
        private List<UsnEntry> ProcessFastScan(ScanResult scanResult)
        {
            var files = new List<UsnEntry>();

            foreach (var drive in Utils.GetNtfsVolumeDrives())
            {
                if (EVTEZOScheduler.ScanStatus.StopRequested) break;
                _logger.Info(drive.Name);
                // Added for every scanned drive on each run, so FileFilter rejects files in that
                // drive's recycle bin.
                _excludePaths.Add(drive.Name + "$Recycle.Bin\\");
                // NTFS
                using (var journal = new NtfsUsnJournal(drive))
                {
                    // The volume serial number, as invariant text, is the key into the stored
                    // journal positions.
                    var volumeSerialNumber = journal.VolumeSerialNumber.ToString(CultureInfo.InvariantCulture);
                    if (!journal.IsUsnJournalActive())
                    {
                        // A volume without an active journal gets one created, with the arguments
                        // 1,024,000 and 16,384.
                        journal.CreateUsnJournal(1000 * _sizeUnitLength, 16 * _sizeUnitLength);
                    }
                    USN_JOURNAL_DATA_V0 usnJournalData = new USN_JOURNAL_DATA_V0();
                    journal.GetUsnJournalState(ref usnJournalData);

                    try
                    {
                        if (_ntfsUsnJournalState.JournalState.Items.ContainsKey(volumeSerialNumber))
                        {
                            var previousUsnJournalData = _ntfsUsnJournalState.JournalState.Items[volumeSerialNumber];
                            // When the stored position no longer passes IsUsnJournalValid, the
                            // volume is enumerated in full instead.
                            if (journal.IsUsnJournalValid(previousUsnJournalData))
                            {
                                try
                                {
                                    // The reason mask covers data, name, attribute, security,
                                    // stream and close changes, so a file that was edited,
                                    // created, renamed or re-secured is reported. Deletions are
                                    // included too; FileFilter drops them because the file no
                                    // longer exists.
                                    journal.GetUsnJournalEntries(FileFilter, previousUsnJournalData,
                                        Usn.USN_REASON_DATA_OVERWRITE | Usn.USN_REASON_DATA_EXTEND |
                                        Usn.USN_REASON_NAMED_DATA_OVERWRITE | Usn.USN_REASON_NAMED_DATA_TRUNCATION |
                                        Usn.USN_REASON_FILE_CREATE | Usn.USN_REASON_FILE_DELETE |
                                        Usn.USN_REASON_EA_CHANGE | Usn.USN_REASON_SECURITY_CHANGE |
                                        Usn.USN_REASON_RENAME_OLD_NAME | Usn.USN_REASON_RENAME_NEW_NAME |
                                        Usn.USN_REASON_INDEXABLE_CHANGE | Usn.USN_REASON_BASIC_INFO_CHANGE |
                                        Usn.USN_REASON_HARD_LINK_CHANGE | Usn.USN_REASON_COMPRESSION_CHANGE |
                                        Usn.USN_REASON_ENCRYPTION_CHANGE | Usn.USN_REASON_OBJECT_ID_CHANGE |
                                        Usn.USN_REASON_REPARSE_POINT_CHANGE | Usn.USN_REASON_STREAM_CHANGE |
                                        Usn.USN_REASON_CLOSE,
                                        out var subItems, out previousUsnJournalData,
                                        NotifyScanned);
                                    files.AddRange(subItems);
                                }
                                catch (Exception)
                                {
                                    // Any failure while reading change records falls back to
                                    // enumerating every file on the volume.
                                    journal.GetUsnFiles(FileFilter, out var subItems, NotifyScanned);
                                    files.AddRange(subItems);
                                }
                            }
                            else
                            {
                                journal.GetUsnFiles(FileFilter, out var subItems, NotifyScanned);
                                files.AddRange(subItems);
                            }
                        }
                        else
                        {
                            journal.GetUsnFiles(FileFilter, out var subItems, NotifyScanned);
                            files.AddRange(subItems);
                        }
                    }
                    catch (Win32Exception)
                    {
                        // A Win32 error anywhere in the block above resets the persisted journal
                        // state and enumerates this volume in full. An error from this fallback
                        // call itself is not caught here.
                        _logger.Debug("Reset NtfsUsnJournal state.");
                        NtfsUsnJournalStateHelper.Reset();
                        journal.GetUsnFiles(FileFilter, out var subItems, NotifyScanned);
                        files.AddRange(subItems);
                    }
                    // A stop seen here leaves the loop without storing a new position for this
                    // volume.
                    if (EVTEZOScheduler.ScanStatus.StopRequested) break;
                    // The position read after enumeration is stored for this volume and replaces
                    // any older entry. It reaches disk only through Save in StartFastScan.
                    USN_JOURNAL_DATA_V0 lastUsnJournalData = new USN_JOURNAL_DATA_V0();
                    journal.GetUsnJournalState(ref lastUsnJournalData);
                    if (!_ntfsUsnJournalState.JournalState.Items.ContainsKey(volumeSerialNumber))
                    {
                        _ntfsUsnJournalState.JournalState.Items.Add(volumeSerialNumber, lastUsnJournalData);
                    }
                    else
                    {
                        _ntfsUsnJournalState.JournalState.Items[volumeSerialNumber] = lastUsnJournalData;
                    }
                }
            }

            // The counts are taken before retry entries are merged, so FileCount covers only newly
            // found files. FileCountDRM counts the entries that FileFilter marked as DRM.
            scanResult.ScanInfo.FileCount = files.Count;
            scanResult.ScanInfo.FileCountDRM = files.Count(x => x.IsDRM);
            //이전 작업에서 I/O 오류난 파일들도 스캔 대상에 추가해줌
            foreach (var entry in _ntfsUsnJournalState.JournalState.IOExceptedFiles)
            {
                // A retry entry already found by this run is skipped, with UsnEntry.CompareTo
                // detecting the same file. Retry entries are added directly and do not pass
                // through FileFilter again.
                if (files.Any(x => x.CompareTo(entry) == 0))
                {
                    continue;
                }
                files.Add(entry);
            }
            // Cleared after the merge. ScannerProcess re-adds any entry that fails again, and Save
            // then persists the new list.
            _ntfsUsnJournalState.JournalState.IOExceptedFiles.Clear();
            return files;
        }
        #endregion

        #region StartFullScan - 전체 스캔

        /// <summary>
        /// Full scan. It follows the same steps as the fast scan, but every volume is enumerated
        /// whatever positions are stored.
        /// </summary>
        private void StartFullScan()
        {
            _logger.Trace("");
            var scanResult = new ScanResult
            {
                ScanInfo = new ScanResultInfo
                {
                    MachineName = Environment.MachineName,
                    UserPrincipalName = _configuration.UsePTA ? _clientAuthToken.UserPrincipalName : _authDelegate.UserPrincipalName,
                    ScanDate = EVTEZOScheduler.ScanStatus.ScanStartDate,
                    ScanType = EVTEZOScheduler.ScanStatus.ScanType.ToString(),
                    FileCount = 0,
                    FileCountDRM = 0,
                    DefaultLabelType = _configuration.DefaultLabelType,
                    DefaultLabelName = string.Empty
                },
                Records = new List<ScanResultRecord>()
            };
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            LoadPrevUsnJournalState();
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            //1. Job 검색
            var items = ProcessFullScan(scanResult);
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            //2. Scan 실행
            if (ScannerProcess(items, scanResult))
            {
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;
                //3. UsnJournal 상태 저장
                _ntfsUsnJournalState.Save();
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;

                //4. 리포트 전송
                ProcessReport(scanResult);
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            }
        }

        /// <summary>
        /// Enumerates every file on each NTFS volume through the journal helper, still filtered by
        /// FileFilter. It stores each volume's current position so the next fast scan can start
        /// from there. Unlike the fast path, a Win32Exception here is not caught, and it ends the
        /// scan through StartScan's handler.
        /// </summary>
        private List<UsnEntry> ProcessFullScan(ScanResult scanResult)
        {
            var files = new List<UsnEntry>();

            foreach (var drive in Utils.GetNtfsVolumeDrives())
            {
                if (EVTEZOScheduler.ScanStatus.StopRequested) break;
                _logger.Info(drive.Name);
                _excludePaths.Add(drive.Name + "$Recycle.Bin\\");
                // NTFS
                using (var journal = new NtfsUsnJournal(drive))
                {
                    var volumeSerialNumber = journal.VolumeSerialNumber.ToString(CultureInfo.InvariantCulture);
                    if (!journal.IsUsnJournalActive())
                    {
                        journal.CreateUsnJournal(1000 * _sizeUnitLength, 16 * _sizeUnitLength);
                    }
                    USN_JOURNAL_DATA_V0 usnJournalData = new USN_JOURNAL_DATA_V0();
                    journal.GetUsnJournalState(ref usnJournalData);

                    journal.GetUsnFiles(FileFilter, out var subItems, NotifyScanned);
                    files.AddRange(subItems);

                    USN_JOURNAL_DATA_V0 lastUsnJournalData = new USN_JOURNAL_DATA_V0();
                    journal.GetUsnJournalState(ref lastUsnJournalData);
                    if (!_ntfsUsnJournalState.JournalState.Items.ContainsKey(volumeSerialNumber))
                    {
                        _ntfsUsnJournalState.JournalState.Items.Add(volumeSerialNumber, lastUsnJournalData);
                    }
                    else
                    {
                        _ntfsUsnJournalState.JournalState.Items[volumeSerialNumber] = lastUsnJournalData;
                    }
                }
            }

            // As in the fast scan, retry entries from earlier runs are merged after counting. The
            // list is then cleared for ScannerProcess to refill.
            scanResult.ScanInfo.FileCount = files.Count;
            scanResult.ScanInfo.FileCountDRM = files.Count(x => x.IsDRM);
            //이전 작업에서 I/O 오류난 파일들도 스캔 대상에 추가해줌
            foreach (var entry in _ntfsUsnJournalState.JournalState.IOExceptedFiles)
            {
                if (files.Any(x => x.CompareTo(entry) == 0)) continue;
                files.Add(entry);
            }

            _ntfsUsnJournalState.JournalState.IOExceptedFiles.Clear();
            return files;
        }
        #endregion

        #region StartCustomScan_V2 - 지정 경로 스캔
        /// <summary>
        /// Scans one folder. The whole volume holding the path is enumerated, and FileFilter keeps
        /// only the entries under _targetDirectory.
        /// </summary>
        private void StartCustomScan_V2(string path)
        {
            _logger.Trace("");
            _logger.Trace(path);
            _targetDirectory = path;
            // The trailing backslash makes the prefix test exact. C:\Data\ does not match files in
            // C:\DataOld\.
            if (!_targetDirectory.EndsWith("\\")) _targetDirectory += "\\";

            var scanResult = new ScanResult
            {
                ScanInfo = new ScanResultInfo
                {
                    MachineName = Environment.MachineName,
                    UserPrincipalName = _configuration.UsePTA ? _clientAuthToken.UserPrincipalName : _authDelegate.UserPrincipalName,
                    ScanDate = EVTEZOScheduler.ScanStatus.ScanStartDate,
                    ScanType = EVTEZOScheduler.ScanStatus.ScanType.ToString(),
                    FileCount = 0,
                    FileCountDRM = 0,
                    DefaultLabelType = _configuration.DefaultLabelType,
                    DefaultLabelName = string.Empty
                },
                Records = new List<ScanResultRecord>()
            };
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            // State is loaded so ScannerProcess has a retry list to add to. This method never
            // calls Save, though, so a custom scan does not write journal positions or new retry
            // entries itself.
            LoadPrevUsnJournalState();
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            //1. Job 검색
            var items = ProcessCustomScan_V2(scanResult, path);
            if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            //2. Scan 실행
            if (ScannerProcess(items, scanResult))
            {
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;
                //3. 리포트 전송
                ProcessReport(scanResult);
                if (EVTEZOScheduler.ScanStatus.StopRequested) return;
            }
        }



        /// <summary>
        /// Checks that the drive holding the path is NTFS, then enumerates that one volume with
        /// FileFilter. Retry entries from earlier runs are not merged here, and the retry list is
        /// not cleared.
        /// </summary>
        private List<UsnEntry> ProcessCustomScan_V2(ScanResult scanResult, string path)
        {
            var files = new List<UsnEntry>();
            // Path.GetPathRoot gives the drive root, such as D:\ for D:\Work\Docs. A drive whose
            // format is not exactly NTFS yields an empty list and an error log. The scan then goes
            // on and reports zero files.
            var drvInfo = new DriveInfo(Path.GetPathRoot(path));
            _logger.Info(drvInfo.Name);

            if (drvInfo.DriveFormat != "NTFS")
            {
                _logger.Error(drvInfo.Name + " is not NTFS Volume.");
                return files;
            }

            _excludePaths.Add(drvInfo.Name + "$Recycle.Bin\\");
            // NTFS
            using (var journal = new NtfsUsnJournal(drvInfo))
            {
                var volumeSerialNumber = journal.VolumeSerialNumber.ToString(CultureInfo.InvariantCulture);
                if (!journal.IsUsnJournalActive())
                {
                    journal.CreateUsnJournal(1000 * _sizeUnitLength, 16 * _sizeUnitLength);
                }

                USN_JOURNAL_DATA_V0 usnJournalData = new USN_JOURNAL_DATA_V0();
                journal.GetUsnJournalState(ref usnJournalData);

                //지정된 경로만 처리함.
                journal.GetUsnFiles(FileFilter, out var subItems, NotifyScanned);
                files.AddRange(subItems);

                USN_JOURNAL_DATA_V0 lastUsnJournalData = new USN_JOURNAL_DATA_V0();
                journal.GetUsnJournalState(ref lastUsnJournalData);
                if (!_ntfsUsnJournalState.JournalState.Items.ContainsKey(volumeSerialNumber))
                {
                    _ntfsUsnJournalState.JournalState.Items.Add(volumeSerialNumber, lastUsnJournalData);
                }
                else
                {
                    _ntfsUsnJournalState.JournalState.Items[volumeSerialNumber] = lastUsnJournalData;
                }
            }

            scanResult.ScanInfo.FileCount = files.Count;
            scanResult.ScanInfo.FileCountDRM = files.Count(x => x.IsDRM);

            return files;
        }
        #endregion

        /// <summary>
        /// Reloads the persisted state at the start of every scan. It also ensures a non-null retry
        /// list, which the merge loops and ScannerProcess use without null checks.
        /// </summary>
        private void LoadPrevUsnJournalState()
        {
            _ntfsUsnJournalState.Load();
            if (_ntfsUsnJournalState.JournalState.IOExceptedFiles == null)
            {
                _ntfsUsnJournalState.JournalState.IOExceptedFiles = new List<UsnEntry>();
            }
        }

        #region ProcessReport - 리포트 생성

        /// <summary>
        /// Stores this scan's report as a file named by its scan date, uploads stored reports newer
        /// than the last sent date, then deletes reports past the retention period. Report names
        /// follow the fixed-width yyyyMMddHHmmss pattern, so an ordinal sort matches date order.
        /// Files with any other name are ignored by every loop here.
        /// </summary>
        private void ProcessReport(ScanResult scanResult)
        {
            _logger.Trace("");
            scanResult.ScanInfo.UserPrincipalName = _configuration.UsePTA ? _clientAuthToken.UserPrincipalName : _authDelegate.UserPrincipalName;
            var reportPath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\reports");
            if (!Directory.Exists(reportPath))
            {
                Directory.CreateDirectory(reportPath);
            }
            var reportDirectory = new DirectoryInfo(reportPath);

            // Before an empty report is written, the run of empty reports at the newest end is
            // deleted, stopping at the first stored report that has files. With the write below,
            // this leaves at most one trailing empty report. For example, stored reports that are
            // empty, empty, then nonempty (newest first) lose both empty ones, and the new empty
            // one is then added.
            if (scanResult.ScanInfo.FileCount == 0)
            {
                //파일없는 검사 기록 전부 제거
                List<string> reportNames = new List<string>();
                foreach (var x in reportDirectory.EnumerateFiles("*.*", SearchOption.TopDirectoryOnly))
                {
                    // Only files whose whole name parses as a date count as reports. Anything else
                    // in the folder is left alone.
                    if (DateTime.TryParseExact(x.Name, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var targetDate))
                    {
                        reportNames.Add(x.Name);
                    }
                }
                if (reportNames.Count > 0)
                {
                    reportNames.Sort();
                    reportNames.Reverse();
                    foreach (var key in reportNames)
                    {
                        string emptyFilePath = Path.Combine(reportPath, key);
                        try
                        {
                            // A report that cannot be read or parsed is caught by the empty
                            // handler and left in place. The loop then moves on to the next older
                            // report.
                            var report = BaseDataContract.Deserialize<ScanResult>(File.ReadAllBytes(emptyFilePath));
                            if (report.ScanInfo.FileCount == 0)
                            {
                                // Setting normal attributes clears read-only, so Delete does not
                                // fail on it.
                                File.SetAttributes(emptyFilePath, FileAttributes.Normal);
                                File.Delete(emptyFilePath);
                            }
                            else
                            {
                                break;
                            }

                        }
                        catch { }
                    }
                }
            }

            // The file name is the scan start date to the second, so two scans with the same start
            // second write to the same file.
            File.WriteAllText(Path.Combine(reportPath, string.Format(CultureInfo.InvariantCulture, "{0:yyyyMMddHHmmss}", scanResult.ScanInfo.ScanDate)), scanResult.Serialize());

            // Reports are uploaded only when LastLogSendDate parses; otherwise none are sent this
            // run. Each report dated after it is sent if it has files. LastLogSendDate then moves
            // to that report's date whether or not it was uploaded, so empty reports are passed
            // over for good.
            using (ChannelFactory<IPolicyUpdateServer> channel = new ChannelFactory<IPolicyUpdateServer>(_serviceEndpoint))
            {
                IPolicyUpdateServer proxy = channel.CreateChannel();
                if (DateTime.TryParseExact(_configuration.LastLogSendDate, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var lastSendDate))
                {
                    foreach (var fileInfo in reportDirectory.EnumerateFiles("*.*", SearchOption.TopDirectoryOnly))
                    {
                        if (DateTime.TryParseExact(fileInfo.Name, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var targetDate))
                        {
                            if (lastSendDate < targetDate)
                            {
                                var fileString = File.ReadAllText(fileInfo.FullName);
                                _logger.Debug(fileString);
                                // The stored text is parsed back into a ScanResult so its file
                                // count can be checked before upload.
                                var scanResultParam = BaseDataContract.Deserialize<ScanResult>(fileString);
                                if (scanResultParam.ScanInfo.FileCount > 0)
                                    proxy.UploadReport(_configuration.AgentId, scanResultParam).GetAwaiter().GetResult();
                                // Reached only after the upload returned. A failed upload throws
                                // before this report's date is recorded, so that report is tried
                                // again on the next run, and the retention cleanup below is
                                // skipped for this run.
                                _configuration.LastLogSendDate = targetDate.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                ((ICommunicationObject)proxy).Close();
            }
            _logger.Debug($"ReportRetentionPeriod: {_configuration.ReportRetentionPeriod}");
            foreach (var fileInfo in reportDirectory.EnumerateFiles("*.*", SearchOption.TopDirectoryOnly))
            {
                if (DateTime.TryParseExact(fileInfo.Name, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var targetDate))
                {
                    _logger.Debug($"TargetDate:{targetDate.AddDays(_configuration.ReportRetentionPeriod):yyyy-MM-dd HH:mm:ss}, {DateTime.Now:yyyy-MM-dd HH:mm:ss}, Result : {targetDate.AddDays(_configuration.ReportRetentionPeriod) < DateTime.Now}");
                    // A report is deleted once its name date plus ReportRetentionPeriod days is
                    // earlier than now. With a period of 30, a report from 31 days ago is removed
                    // and one from 29 days ago stays. Upload status is not checked, and a failed
                    // delete is ignored until the next report run.
                    if (targetDate.AddDays(_configuration.ReportRetentionPeriod) < DateTime.Now)
                    {
                        try
                        {
                            fileInfo.Delete();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        #endregion

        #region FileFilter - 파일 필더
        /// <summary>
        /// Predicate run by the journal helper on each record; true makes the entry a scan
        /// candidate. The checks run roughly cheapest first: extension, resolvable path,
        /// custom-scan folder, exclude prefixes, existence, size and attributes, DRM, then the MIP
        /// label read. Along the way it fills FullName, FilePath, FileSize, file times, IsDRM and
        /// the label fields on the entry, which ScannerProcess and SetLabel read later.
        /// </summary>
        private bool FileFilter(UsnEntry usnEntry, NtfsUsnJournal journal)
        {
            // Uppercased so the test ignores case; Report.Docx gives .DOCX. A name without an
            // extension gives an empty string, which never matches, because every target entry
            // starts with a dot.
            var ext = Path.GetExtension(usnEntry.Name).ToUpperInvariant();
            if (!_targetExts.Contains(ext))
            {
                return false;
            }

            var path = usnEntry.FilePath;
            if (string.IsNullOrEmpty(path))
            {
                // A record without a path is resolved from its parent directory's file reference,
                // and only a zero return is used. The result is prefixed with the volume name
                // minus its trailing backslash and ends with a backslash, which matches the prefix
                // form of the exclude list.
                if (journal.GetPathFromFileReference(usnEntry.ParentFileReferenceNumber, out path) == 0)
                {
                    if (path != null)
                        path = string.Format(CultureInfo.InvariantCulture, "{0}{1}\\",
                            journal.VolumeName.TrimEnd('\\'),
                            path);
                }
            }

            // An entry whose directory cannot be resolved is dropped.
            if (string.IsNullOrWhiteSpace(path))
            {
                _logger.Debug(usnEntry.Name + ",skip(경로를 알 수 없음)");
                return false;
            }

            if (EVTEZOScheduler.ScanStatus.ScanType == ScanType.CustomScan)
            {
                // An empty target directory turns the folder check off, even in a custom scan.
                if (!string.IsNullOrWhiteSpace(_targetDirectory))
                {
                    if (!path.StartsWith(_targetDirectory, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _logger.Debug(usnEntry.Name + ",skip(지정경로 외 위치)");
                        return false;
                    }
                }
            }


            // Exclude prefixes are stored uppercased but compared ignoring case, so either form of
            // a path matches.
            if (_excludePaths.Any(x => path.StartsWith(x, StringComparison.InvariantCultureIgnoreCase)))
            {
                _logger.Debug(usnEntry.Name + ",skip(예외경로 위치)");
                return false;
            }

            var fullName = usnEntry.FullName;
            if (string.IsNullOrEmpty(fullName))
            {
                fullName = Path.Combine(path, usnEntry.Name);
            }

            // LongFile calls keep paths past the 260-character limit working. Files deleted or
            // renamed away since the journal record drop out here.
            if (!LongFile.Exists(fullName))
            {
                _logger.Debug(usnEntry.Name + ",skip(파일없음)");
                return false;
            }

            var attributes = LongFile.GetAttributes(fullName);

            long size = 0;
            DateTime[] fileTimes = null;
            try
            {
                // fileTimes[0] is stored as the last access time and fileTimes[1] as the last
                // write time. SetLabel later restores both after rewriting the file.
                size = LongFile.GetFileSize(fullName);
                fileTimes = LongFile.GetLastFileTime(fullName);

                usnEntry.LastFileAccessTime = fileTimes[0];
                usnEntry.LastFileWriteTime = fileTimes[1];
            }
            catch (Exception)
            {
            }
            // A size of 0 also results when reading size or times threw, because the catch above
            // leaves size at 0. Unreadable files are therefore skipped as empty.
            if (size == 0)
            {
                _logger.Debug(usnEntry.Name + ",skip(파일크기_ZERO)");
                return false;
            }

            if (attributes.HasFlag(FileAttributes.System))
            {
                _logger.Debug(usnEntry.Name + ",skip(파일속성예외_SYSTEM)");
                return false;
            }

            if (attributes.HasFlag(FileAttributes.Device))
            {
                _logger.Debug(usnEntry.Name + ",skip(파일속성예외_DEVICE)");
                return false;
            }

            if (attributes.HasFlag(FileAttributes.Offline))
            {
                _logger.Debug(usnEntry.Name + ",skip(파일속성예외_OFFLINE)");
                return false;
            }

            // Files flagged for recall on data access or on open are skipped, as are system,
            // device, offline and temporary files.
            if ((attributes & _fileAttributeRecallOnDataAccess) == _fileAttributeRecallOnDataAccess)
            {
                _logger.Debug(usnEntry.Name + ",skip(파일속성예외_RECALL_ON_DATA_ACCESS)");
                return false;
            }

            if ((attributes & _fileAttributeRecallOnOpen) == _fileAttributeRecallOnOpen)
            {
                _logger.Debug(usnEntry.Name + ",skip(파일속성예외_RECALL_ON_OPEN)");
                return false;
            }

            if (attributes.HasFlag(FileAttributes.Temporary))
            {
                _logger.Debug(usnEntry.Name + ",skip(파일속성예외_TEMPORARY)");
                return false;
            }

            // These values are written back only for files that passed every earlier check.
            // FilePath keeps its trailing backslash.
            usnEntry.FullName = fullName;
            usnEntry.FileSize = size;
            usnEntry.FilePath = path;
            // The first handler that recognizes the file marks it as DRM. Null handlers are
            // skipped.
            foreach (var d in _drm ?? Enumerable.Empty<IDRM>())
            {
                if (d == null) continue;
                if (!d.IsDrmFile(usnEntry.FullName)) continue;
                usnEntry.IsDRM = true;
                break;
            }

            try
            {
                // With DecryptDRM on, a DRM file is accepted without reading its label, because
                // ScannerProcess decrypts it and then labels it. Otherwise the file's existing
                // label or protection decides, through CheckLabelOrProtected.
                return _configuration.DecryptDRM ? usnEntry.IsDRM || CheckLabelOrProtected(fullName, usnEntry) : CheckLabelOrProtected(fullName, usnEntry);
            }
            catch (AggregateException e)
            {
                // MIP errors may arrive wrapped in an AggregateException. Permission and access
                // errors are skipped quietly, and anything else is logged with the path. Every
                // branch here rejects the file.
                if (e.InnerException != null)
                {
                    if (e.InnerException is NoPermissionsException)
                    {
                        _logger.Debug(usnEntry.Name + ",skip(NoPermissions)");
                    }
                    else if (e.InnerException is AccessDeniedException)
                    {
                        _logger.Debug(usnEntry.Name + ",skip(AccessDenied)");
                    }
                    else
                    {
                        _logger.Error(path);
                        _logger.Error(fullName);
                        _logger.Error(e);
                    }
                }
                else
                {
                    _logger.Error(path);
                    _logger.Error(fullName);
                    _logger.Error(e);
                }
                return false;
            }
            catch (NoPermissionsException)
            {
                _logger.Debug(usnEntry.Name + ",skip(NoPermissions)");
                return false;
            }
            catch (AccessDeniedException)
            {
                _logger.Debug(usnEntry.Name + ",skip(AccessDenied)");
                return false;
            }
            catch (IOException ex)
            {
                // An I/O error while reading the label skips the file without adding it to the
                // retry list.
                _logger.Info(usnEntry.Name + ",skip(IOException)");
                _logger.Info(ex.Message);
                return false;
            }
            catch (Exception e)
            {
                // Any other error is logged but keeps the file as a candidate, so ScannerProcess
                // still tries to label it.
                _logger.Error("Exception Type : " + e.GetType().FullName);
                if (e.InnerException != null)
                {
                    _logger.Error("Inner Exception Type : " + e.InnerException.GetType().FullName);
                }
                _logger.Error(path);
                _logger.Error(fullName);
                _logger.Error(e);
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Reads the file's current label and protection through a MIP file handler, records them
        /// on the entry, then answers whether the file still needs work. With ScanCondition
        /// "protect", an exact and case-sensitive match, an unprotected file qualifies. Otherwise a
        /// file with no label ID qualifies. So a file labeled without protection is skipped in the
        /// default mode but kept in protect mode.
        /// </summary>
        private bool CheckLabelOrProtected(string filePath, UsnEntry usnEntry)
        {
            FileStream fileStream = null;
            SafeFileHandle fileHandle = null;
            try
            {
                // Paths shorter than the Windows MAX_PATH limit of 260 use File.Open. Longer ones
                // need the raw CreateFile with the long-path form from LongFile.
                // FileShare.ReadWrite lets other programs keep the file open while it is read.
                if (filePath.Length < 260)
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                else
                {
                    fileHandle = FileAPI.CreateFile(LongFile.GetWin32LongPath(filePath), _fileGenericRead, (uint)FileShare.ReadWrite, IntPtr.Zero, (uint)FileMode.Open, 0, IntPtr.Zero);
                    // A failed open turns the last Win32 error into an HRESULT exception. A locked
                    // long-path file therefore raises the same sharing-violation HResult as
                    // File.Open does.
                    if (fileHandle.IsInvalid) Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    fileStream = new FileStream(fileHandle, FileAccess.Read);
                }
                using (var fileHandler = CreateFileHandler(fileStream, filePath))
                {
                    if (fileHandler.Label != null)
                    {
                        usnEntry.MainLabelId = fileHandler.Label.Label.Id;
                        usnEntry.MainLabelName = fileHandler.Label.Label.Name;
                        usnEntry.Sensitivity = fileHandler.Label.Label.Sensitivity;
                        // IsProtected is first taken from the label. It is then forced to true
                        // below whenever any protection is present, including protection not
                        // applied from the label.
                        usnEntry.IsProtected = fileHandler.Label.IsProtectionAppliedFromLabel;
                    }

                    if (fileHandler.Protection != null)
                    {
                        usnEntry.Owner = fileHandler.Protection.Owner;
                        usnEntry.IsProtected = true;
                    }
                }
            }
            finally
            {
                fileHandle?.Dispose();
                fileStream?.Dispose();
            }

            if (_configuration.ScanCondition.Equals("protect"))
            {
                return !usnEntry.IsProtected;
            }

            return string.IsNullOrEmpty(usnEntry.MainLabelId);
        }

        #region ScannerProcess

        /// <summary>
        /// Applies the configured default label to each candidate, decrypting DRM files first when
        /// DecryptDRM is set, and adds one ScanResultRecord per entry while keeping the success,
        /// skip and fail counts. Result is 1 once SetLabel finishes, 2 when the entry is queued in
        /// IOExceptedFiles for another run, and 0 for failures that are not retried. It returns
        /// false on a stop request or a zero-byte commit, which tells the caller to skip saving and
        /// reporting.
        /// </summary>
        private bool ScannerProcess(List<UsnEntry> entries, ScanResult scanResult)
        {
            EVTEZOScheduler.ScanStatus.RunningState = 2;
            Label label = null;

            // Read once up front. It serves USERDEFAULT and is the fallback when a custom label ID
            // is not found.
            Label defaultSensitivityLabel = _fileEngine.DefaultSensitivityLabel;

            // The type is matched case-insensitively. CUSTOM with an empty ID, an unknown type, or
            // a null engine default all leave label null, which sends every entry to the
            // record-only branch below.
            switch (_configuration.DefaultLabelType.ToUpperInvariant())
            {
                case "CUSTOM":
                    if (!string.IsNullOrEmpty(_configuration.DefaultLabelId))
                    {
                        try
                        {
                            label = _fileEngine.GetLabelById(_configuration.DefaultLabelId);
                        }
                        catch (LabelNotFoundException)
                        {
                            label = defaultSensitivityLabel;
                        }
                    }

                    break;
                case "USERDEFAULT":
                    label = defaultSensitivityLabel;
                    break;
                case "NONE":
                    break;
            }
            if (!_configuration.DefaultLabelType.ToUpperInvariant().Equals("NONE") && label != null)
            {
                scanResult.ScanInfo.DefaultLabelName = label.Name;
                var scannedCount = 0;
                foreach (var entry in entries)
                {
                    // A stop request ends processing at once and returns false. The records built
                    // so far are never reported.
                    if (EVTEZOScheduler.ScanStatus.StopRequested) return false;

                    // Errors from progress reporting are logged but never stop labeling.
                    try
                    {
                        scannedCount++;
                        _logger.Debug($"[{scannedCount}/{entries.Count}, PIPE:{EVTEZOScheduler.ScanStatus.IsPipeServerReady}] {entry.FullName}");
                        EVTEZOScheduler.ScanStatus.NotifyProgress(entries.Count, scannedCount, entry.FullName);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                    }

                    // The before and after fields start out equal; later steps change only the
                    // after fields that actually change.
                    var scanResultRecord = new ScanResultRecord
                    {
                        FileName = entry.Name,
                        FileSize = entry.FileSize,
                        FilePath = entry.FilePath,
                        DRMBefore = entry.IsDRM,
                        DRMAfter = entry.IsDRM,
                        LabelBefore = entry.MainLabelName,
                        LabelAfter = entry.MainLabelName,
                        ProtectBefore = entry.IsProtected,
                        ProtectAfter = entry.IsProtected,
                        Result = 0,
                        Message = ""
                    };

                    try
                    {
                        bool fail = false;
                        if (_configuration.DecryptDRM)
                        {
                            if (entry.IsDRM && _drm != null)
                            {
                                try
                                {
                                    bool decrypted = false;
                                    // Passes repeat over all handlers until none reports the file
                                    // as DRM. A file wrapped by several DRM systems is unwrapped
                                    // one layer per pass.
                                    do
                                    {
                                        decrypted = false;
                                        foreach (var d in _drm)
                                        {
                                            if (!d.IsDrmFile(entry.FullName)) continue;
                                            decrypted = true;
                                            d.Decrypt(entry.FullName);
                                        }
                                    } while (decrypted);
                                    // Reached only when every pass succeeded. A
                                    // DllNotFoundException skips this line and leaves DRMAfter
                                    // true, so the entry is skipped below as a DRM file and queued
                                    // for retry.
                                    scanResultRecord.DRMAfter = false;
                                    scanResult.ScanInfo.ResultCountDRM++;
                                }
                                catch (DllNotFoundException)
                                {
                                    //Do Nothing
                                }
                                catch (Exception e)
                                {
                                    // Locking and unspecified errors are rethrown so the outer
                                    // handler can name the locking process and queue the file.
                                    if (e.HResult == _hrSharingViolation || e.HResult == _hrUnspecifiedError)
                                        throw;
                                    if (_useCopyDRMFailed)
                                    {
                                        try
                                        {
                                            // Copies the file to a mirrored path under the same
                                            // root before skipping it. With root C:\,
                                            // C:\docs\a.docx goes to C:\C\docs\a.docx, and an
                                            // earlier copy there is overwritten. Copy errors are
                                            // only logged.
                                            var copyFileName = Path.Combine(LongFile.GetPathRoot(entry.FullName), entry.FullName.Replace(":", ""));
                                            var directory = LongFile.GetDirectoryName(copyFileName);
                                            if (!LongDirectory.Exists(directory))
                                            {
                                                LongDirectory.CreateDirectory(directory);
                                            }

                                            LongFile.Copy(entry.FullName, copyFileName, true);
                                        }
                                        catch (Exception ex)
                                        {
                                            _logger.Error(ex);
                                        }
                                    }

                                    // Duplicates are avoided by comparing full names ignoring
                                    // case, the same test used at every queueing point below.
                                    if (!_ntfsUsnJournalState.JournalState.IOExceptedFiles.Any(x => x.FullName.Equals(entry.FullName, StringComparison.InvariantCultureIgnoreCase)))
                                        _ntfsUsnJournalState.JournalState.IOExceptedFiles.Add(entry);
                                    // fail keeps the entry from being counted a second time as a
                                    // plain DRM skip below.
                                    fail = true;
                                    scanResultRecord.Result = 2;
                                    scanResultRecord.Message = e.Message;
                                    scanResult.ScanInfo.ResultCountSkip++;
                                }
                            }
                        }
                        // DRMAfter is false both for non-DRM files and for files just decrypted,
                        // and both go to SetLabel. The success count rises even when SetLabel
                        // commits nothing.
                        if (!scanResultRecord.DRMAfter)
                        {
                            SetLabel(entry.FullName, entry.LastFileWriteTime, entry.LastFileAccessTime, label, scanResultRecord);
                            scanResult.ScanInfo.ResultCountSuccess++;
                        }
                        else if (!fail)
                        {
                            // A DRM file left encrypted, because DecryptDRM is off or nothing
                            // decrypted it, is skipped and queued for retry, unless a failure
                            // above already recorded it.
                            if (!_ntfsUsnJournalState.JournalState.IOExceptedFiles.Any(x => x.FullName.Equals(entry.FullName, StringComparison.InvariantCultureIgnoreCase)))
                                _ntfsUsnJournalState.JournalState.IOExceptedFiles.Add(entry);
                            scanResultRecord.Result = 2;
                            scanResultRecord.Message = "DRM File.";
                            scanResult.ScanInfo.ResultCountSkip++;
                        }

                    }
                    catch (ZeroByteException exception)
                    {
                        // A zero-length commit aborts the whole scan. Returning false prevents
                        // both the journal save and the report.
                        _logger.Error(exception.FileName);
                        _logger.Error(exception.Message);
                        return false;
                    }
                    catch (TimeoutException e)
                    {
                        // Timeouts and network errors are handled the same way: the file is queued
                        // for retry and counted as skipped.
                        if (!_ntfsUsnJournalState.JournalState.IOExceptedFiles.Any(x => x.FullName.Equals(entry.FullName, StringComparison.InvariantCultureIgnoreCase)))
                            _ntfsUsnJournalState.JournalState.IOExceptedFiles.Add(entry);
                        scanResultRecord.Result = 2;
                        scanResultRecord.Message = e.Message;
                        scanResult.ScanInfo.ResultCountSkip++;
                    }
                    catch (NetworkException e)
                    {
                        if (!_ntfsUsnJournalState.JournalState.IOExceptedFiles.Any(x => x.FullName.Equals(entry.FullName, StringComparison.InvariantCultureIgnoreCase)))
                            _ntfsUsnJournalState.JournalState.IOExceptedFiles.Add(entry);
                        scanResultRecord.Result = 2;
                        scanResultRecord.Message = e.Message;
                        scanResult.ScanInfo.ResultCountSkip++;
                    }
                    catch (AdhocProtectionRequiredException)
                    {
                        // A label that needs ad hoc protection cannot be applied here. The entry
                        // counts as failed with a fixed message.
                        scanResultRecord.Result = 0;
                        scanResultRecord.Message = "사용자 지정 권한 레이블은 지원되지 않습니다.";
                        scanResult.ScanInfo.ResultCountFail++;
                    }
                    catch (Exception e)
                    {
                        // Other errors are sorted by HResult. A sharing violation raised when
                        // SetLabel opens the file exclusively lands in the first case.
                        switch (e.HResult)
                        {
                            case _hrUnspecifiedError:
                            case _hrSharingViolation:
                                if (!_ntfsUsnJournalState.JournalState.IOExceptedFiles.Any(x => x.FullName.Equals(entry.FullName, StringComparison.InvariantCultureIgnoreCase)))
                                    _ntfsUsnJournalState.JournalState.IOExceptedFiles.Add(entry);
                                scanResultRecord.Result = 2;
                                // Each locking process overwrites the message, so only the last
                                // one found is named. If none is found, the message stays empty.
                                Utils.FindLockers(entry.FullName).ForEach((locker) =>
                                {
                                    try
                                    {
                                        scanResultRecord.Message = "File locked by [" + locker.MainModule.FileName + "].";
                                    }
                                    catch (Win32Exception)
                                    {
                                        // A protected or different-bitness process does not
                                        // give its main module; its name is reported instead.
                                        scanResultRecord.Message = "File locked by [" + locker.ProcessName + "].";
                                    }
                                });
                                scanResult.ScanInfo.ResultCountSkip++;
                                break;
                            case _hrFileNotFound:
                                scanResultRecord.Result = 0;
                                scanResultRecord.Message = "File not found.";
                                scanResult.ScanInfo.ResultCountFail++;
                                break;
                            case _hrNotSupported:
                                scanResultRecord.Result = 0;
                                scanResultRecord.Message = e.Message;
                                scanResult.ScanInfo.ResultCountFail++;
                                break;
                            default:
                                scanResultRecord.Result = 0;
                                scanResultRecord.Message = e.Message;
                                scanResult.ScanInfo.ResultCountFail++;
                                if (e.InnerException != null)
                                {
                                    // When an inner exception exists, its message is recorded in
                                    // place of the outer one.
                                    scanResultRecord.Message = e.InnerException.Message;
                                }

                                break;
                        }
                    }

                    // Every entry gets a record unless the loop ended early.
                    scanResult.Records.Add(scanResultRecord);
                }
            }
            else
            {
                // With no label to apply, each entry is recorded unchanged with Result 1, and no
                // counter changes.
                entries.ForEach(entry =>
                {
                    scanResult.Records.Add(new ScanResultRecord
                    {
                        FileName = entry.Name,
                        FileSize = entry.FileSize,
                        FilePath = entry.FilePath,
                        DRMBefore = entry.IsDRM,
                        DRMAfter = entry.IsDRM,
                        LabelBefore = entry.MainLabelName,
                        LabelAfter = entry.MainLabelName,
                        ProtectBefore = entry.IsProtected,
                        ProtectAfter = entry.IsProtected,
                        Result = 1,
                        Message = ""
                    });
                });
            }
            return true;
        }


        #endregion

        #region SetLabel - 레이블 등록 및 암호화

        /// <summary>
        /// Applies the label through a MIP file handler and writes the committed bytes, possibly
        /// under a new protected extension. It then replaces the original and restores its
        /// timestamps. The file is opened with FileShare.None, so other processes cannot open it
        /// while the handler reads and commits. A file that is already locked fails at the open
        /// with a sharing-violation HResult, which ScannerProcess reports.
        /// </summary>
        private void SetLabel(string filePath, DateTime? lastFileWriteTime, DateTime? lastFileAccessTime, Label label, ScanResultRecord scanResultRecord)
        {
            FileStream fileStream = null;
            SafeFileHandle fileHandle = null;
            try
            {
                if (filePath.Length < 260)
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
                }
                else
                {
                    // Long paths take the same raw CreateFile route as CheckLabelOrProtected, but
                    // with sharing denied.
                    fileHandle = FileAPI.CreateFile(LongFile.GetWin32LongPath(filePath), _fileGenericRead, (uint)FileShare.None, IntPtr.Zero, (uint)FileMode.Open, 0, IntPtr.Zero);
                    if (fileHandle.IsInvalid) Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    fileStream = new FileStream(fileHandle, FileAccess.Read);
                }
                using (var fileHandler = CreateFileHandler(fileStream, filePath))
                {
                    // sourcePath and outputPath start as the same name. Only outputPath changes,
                    // and only when protection renames the file.
                    var sourcePath = fileHandler.OutputFileName;
                    var outputPath = fileHandler.OutputFileName;
                    var fileName = LongFile.GetFileName(fileHandler.OutputFileName);

                    fileHandler.SetLabel(label, _labelingOptions, _protectionSettings);
                    // Lowercased before the map and list lookups, whose keys are lowercase;
                    // Report.DOCX gives .docx.
                    var fileExt = Path.GetExtension(outputPath);

                    if (fileExt != null) fileExt = fileExt.ToLowerInvariant();
                    // True when the chosen label applies no protection.
                    bool noprotect = !fileHandler.Label.IsProtectionAppliedFromLabel;

                    if (fileHandler.IsModified())
                    {
                        // A change is committed when the label protects, or when it only labels a
                        // file whose extension can carry a label alone. A .txt file under a
                        // non-protecting label, for instance, is not written, because .txt appears
                        // only in the protect map.
                        if (!noprotect || (noprotect && _labelOnlyExts.Any(x => x.Equals(fileExt))))
                        {
                            var retryHandler = new RetryHandler();
                            using (var ms = new MemoryStream())
                            {
                                // The commit goes to a memory stream first and is retried through
                                // RetryHandler. The Invoke overload used here reports success as a
                                // bool.
                                if (retryHandler.Invoke(() => fileHandler.CommitAsync(ms).GetAwaiter().GetResult()))
                                {
                                    // An empty output never replaces the file. ZeroByteException
                                    // below stops the whole scan instead.
                                    if (ms.Length > 0)
                                    {
                                        if (!noprotect)
                                        {
                                            if (_protectWithExts.Keys.Any(x => x.Equals(fileExt)))
                                            {
                                                // Renames only when the mapped extension differs.
                                                // photo.jpg becomes photo.pjpg, or photo (1).pjpg,
                                                // photo (2).pjpg and so on while those names are
                                                // taken. A .docx keeps its name.
                                                if (_protectWithExts[fileExt] != fileExt)
                                                {
                                                    var directory = Path.GetDirectoryName(outputPath);
                                                    var filename = Path.GetFileNameWithoutExtension(outputPath);
                                                    var appendExt = _protectWithExts[fileExt];
                                                    outputPath = Path.Combine(directory, filename + appendExt);
                                                    int n = 1;
                                                    while (File.Exists(outputPath))
                                                    {
                                                        outputPath = Path.Combine(directory, string.Format("{0} ({1}){2}", filename, n, appendExt));
                                                        n++;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An extension not in the map is kept and .pfile is
                                                // added after it. data.csv becomes data.csv.pfile,
                                                // or data (1).csv.pfile when that name is taken.
                                                var directory = Path.GetDirectoryName(outputPath);
                                                var filename = Path.GetFileNameWithoutExtension(outputPath);
                                                outputPath = Path.Combine(directory, filename + fileExt + ".pfile");
                                                int n = 1;
                                                while (File.Exists(outputPath))
                                                {
                                                    outputPath = Path.Combine(directory, string.Format("{0} ({1}){2}.pfile", filename, n, fileExt));
                                                    n++;
                                                }
                                            }
                                        }

                                        // Both the handle and the stream are released here, before
                                        // the write and delete below, because the source was
                                        // opened with FileShare.None. Disposing again in the
                                        // finally block is harmless.
                                        fileHandle?.Dispose();
                                        fileStream?.Dispose();

                                        // The new bytes are written before the original is
                                        // deleted, so a failed write leaves the original in place.
                                        // When the extension is kept, the output has the source's
                                        // name: it is then written beside it under a temporary name
                                        // and moved into place once the original is deleted.
                                        var writtenFile = outputPath == sourcePath ? outputPath + "." + Guid.NewGuid().ToString("N") : outputPath;
                                        LongFile.WriteAllBytes(writtenFile, ms.ToArray());
                                        if (File.Exists(sourcePath))
                                        {
                                            File.SetAttributes(sourcePath, FileAttributes.Normal);
                                            File.Delete(sourcePath);
                                        }
                                        if (writtenFile != outputPath) File.Move(writtenFile, outputPath);

                                        // Times are restored only when FileFilter read both of
                                        // them. They are applied to the final path, so a renamed
                                        // output also keeps the original's times.
                                        if (lastFileWriteTime != null && lastFileAccessTime != null)
                                        {
                                            LongFile.SetLastFileTime(outputPath, lastFileWriteTime.Value, lastFileAccessTime.Value);
                                        }
                                    }
                                    else
                                    {
                                        throw new ZeroByteException(sourcePath, "MIP 오류로 0kb 파일이 발생하여 검사를 중단합니다.");
                                    }

                                }
                                else
                                {
                                    // Nothing was written, so the file keeps its label and the
                                    // entry is recorded as failed.
                                    throw new IOException("Commit failed.");
                                }
                                // The handler is told the final path, after the write and any
                                // rename have finished.
                                fileHandler.NotifyCommitSuccessful(outputPath);
                            }
                        }
                    }


                    // Set whether or not a commit happened. ProtectAfter comes from the handler's
                    // label state after SetLabel.
                    scanResultRecord.LabelAfter = label?.Name;
                    scanResultRecord.ProtectAfter = fileHandler.Label.IsProtectionAppliedFromLabel;
                    scanResultRecord.Result = 1;
                }
            }
            finally
            {
                // On an exception before the early release above, this is where the exclusive
                // handle is freed.
                fileHandle?.Dispose();
                fileStream?.Dispose();
            }
        }
        #endregion

        #region NotifyScanned - 스캔 상태 알림

        /// <summary>
        /// Callback given to the journal helper. Errors from the status notifier are logged here so
        /// they cannot abort enumeration.
        /// </summary>
        private void NotifyScanned()
        {
            try
            {
                EVTEZOScheduler.ScanStatus.NotifyScanned(++_scannedCount);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        #endregion

        #region CreateFileHandler 옵션 생성
        /// <summary>
        /// Creates the MIP handler for an open stream, blocking on the async call and retrying
        /// through RetryHandler. The file path is passed along with the stream. The single flag
        /// goes to both boolean parameters, and both callers leave it false.
        /// </summary>
        private IFileHandler CreateFileHandler(FileStream stream, string filePath, bool isAuditDiscoveryEnabled = false)
        {
            var retryHandler = new RetryHandler();
            return retryHandler.Invoke(() => _fileEngine.CreateFileHandlerAsync(stream, filePath, isAuditDiscoveryEnabled, null, isAuditDiscoveryEnabled).GetAwaiter().GetResult());
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the MIP objects in reverse order of creation: engine, then profile, then
        /// context. Fields that Initialize never set stay null and are skipped.
        /// </summary>
        public void Dispose()
        {
            _fileEngine?.Dispose();
            _fileProfile?.Dispose();
            _mipContext?.Dispose();
        }

        #endregion
    }
}
