/*
 * Imitates the SDK's file profile, engine and handler. The profile builds an engine from a local
 * label list, the engine hands out handlers over the caller's stream, and a handler only remembers
 * the label set on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.InformationProtection.Exceptions;
using Microsoft.InformationProtection.Protection;

namespace Microsoft.InformationProtection.File
{
    public class FileProfileSettings
    {
        public FileProfileSettings(MipContext mipContext, CacheStorageType cacheStorageType, IConsentDelegate consentDelegate)
        {
        }

        public bool CanCacheLicenses { get; set; }
    }

    public class FileEngineSettings
    {
        public FileEngineSettings(string engineId, IAuthDelegate authDelegate, string clientData, string locale, bool loadSensitivityTypes = false)
        {
        }

        public Cloud Cloud { get; set; }
        public string DelegatedUserEmail { get; set; }
    }

    public class LabelingOptions
    {
        public AssignmentMethod AssignmentMethod { get; set; }
        public bool IsDowngradeJustified { get; set; }
        public string JustificationMessage { get; set; }
    }

    public class ProtectionSettings
    {
    }

    public abstract class FileExecutionState
    {
    }

    public interface IFileProfile : IDisposable
    {
        Task<IFileEngine> AddEngineAsync(FileEngineSettings settings);
        void AcquirePolicyAuthToken(Cloud cloud, IAuthDelegate authDelegate);
    }

    public interface IFileEngine : IDisposable
    {
        List<Label> SensitivityLabels { get; }
        Label DefaultSensitivityLabel { get; }
        Label GetLabelById(string labelId);
        Task<IFileHandler> CreateFileHandlerAsync(Stream inputStream, string inputFileName, bool isAuditDiscoveryEnabled, FileExecutionState fileExecutionState = null, bool isGetFileStatusOnly = false);
    }

    public interface IFileHandler : IDisposable
    {
        ContentLabel Label { get; }
        IProtectionHandler Protection { get; }
        string OutputFileName { get; }
        void SetLabel(Label label, LabelingOptions labelingOptions, ProtectionSettings protectionSettings);
        bool IsModified();
        Task<bool> CommitAsync(Stream outputStream);
        void NotifyCommitSuccessful(string actualFileName);
    }

    internal class FileProfile : IFileProfile
    {
        internal FileProfile(FileProfileSettings settings)
        {
        }

        /// <summary>
        /// The engine's policy is the label list in mip_labels.txt beside this assembly.
        /// </summary>
        public Task<IFileEngine> AddEngineAsync(FileEngineSettings settings)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(FileProfile).Assembly.Location), "mip_labels.txt");
            var labels = new List<Label>();
            Label defaultLabel = null;
            foreach (var line in System.IO.File.ReadAllLines(path))
            {
                // Each line not blank or starting with # is id|name|sensitivity|protects|default.
                // A short line or a bad number or bool throws, and if several lines mark default,
                // the last one wins.
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                var fields = line.Split('|');
                var label = new Label(fields[0], fields[1], int.Parse(fields[2]), bool.Parse(fields[3]));
                labels.Add(label);
                if (bool.Parse(fields[4])) defaultLabel = label;
            }
            return Task.FromResult<IFileEngine>(new FileEngine(labels, defaultLabel));
        }

        /// <summary>
        /// The SDK asks the delegate for a token to the policy service; the stand-in has no
        /// service to sign in to.
        /// </summary>
        public void AcquirePolicyAuthToken(Cloud cloud, IAuthDelegate authDelegate)
        {
        }

        public void Dispose()
        {
        }
    }

    internal class FileEngine : IFileEngine
    {
        internal FileEngine(List<Label> labels, Label defaultLabel)
        {
            SensitivityLabels = labels;
            DefaultSensitivityLabel = defaultLabel;
        }

        public List<Label> SensitivityLabels { get; }
        public Label DefaultSensitivityLabel { get; }

        public Label GetLabelById(string labelId)
        {
            var label = SensitivityLabels.FirstOrDefault(x => x.Id == labelId);
            if (label == null)
            {
                throw new LabelNotFoundException("Label ID " + labelId + " is not recognized");
            }
            return label;
        }

        public Task<IFileHandler> CreateFileHandlerAsync(Stream inputStream, string inputFileName, bool isAuditDiscoveryEnabled, FileExecutionState fileExecutionState = null, bool isGetFileStatusOnly = false)
        {
            return Task.FromResult<IFileHandler>(new FileHandler(inputStream, inputFileName));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A file starts with no label and no protection: the stand-in writes nothing into files.
    /// </summary>
    internal class FileHandler : IFileHandler
    {
        private readonly Stream _inputStream;
        private bool _modified;

        internal FileHandler(Stream inputStream, string inputFileName)
        {
            _inputStream = inputStream;
            OutputFileName = inputFileName;
        }

        public ContentLabel Label { get; private set; }
        public IProtectionHandler Protection => null;
        public string OutputFileName { get; }

        public void SetLabel(Label label, LabelingOptions labelingOptions, ProtectionSettings protectionSettings)
        {
            // Labels compare by reference, so setting the current label again leaves IsModified
            // false. The options and protection settings are ignored here.
            if (Label?.Label != label)
            {
                Label = label == null ? null : new ContentLabel(label);
                _modified = true;
            }
        }

        public bool IsModified()
        {
            return _modified;
        }

        /// <summary>
        /// Writes the input file's own bytes to the output stream.
        /// </summary>
        public Task<bool> CommitAsync(Stream outputStream)
        {
            _inputStream.Position = 0;
            _inputStream.CopyTo(outputStream);
            return Task.FromResult(true);
        }

        public void NotifyCommitSuccessful(string actualFileName)
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.InformationProtection.Protection
{
    public interface IProtectionHandler
    {
        string Owner { get; }
    }
}
