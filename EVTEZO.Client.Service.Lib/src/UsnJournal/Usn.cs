/*
 * Gives each USN record reason bit the USN_REASON_ prefixed name the scanner tests it by, each
 * equal to the matching USN_REASON value, so masks built from either class mean the same bits.
 */
using EVTEZO.Client.Service.Lib.Win32;

namespace EVTEZO.Client.Service.Lib.UsnJournal
{
    /// <summary>
    /// USN record reason flags, as the scanner names them; the values are those of USN_REASON.
    /// </summary>
    internal static class Usn
    {
        /// <summary>
        /// A record's Reason can carry several of these bits at once, so a flag is tested with a
        /// bitwise AND against zero rather than with equality.
        /// </summary>
        public const uint USN_REASON_DATA_OVERWRITE = USN_REASON.DATA_OVERWRITE;
        public const uint USN_REASON_DATA_EXTEND = USN_REASON.DATA_EXTEND;
        public const uint USN_REASON_NAMED_DATA_OVERWRITE = USN_REASON.NAMED_DATA_OVERWRITE;
        public const uint USN_REASON_NAMED_DATA_TRUNCATION = USN_REASON.NAMED_DATA_TRUNCATION;
        public const uint USN_REASON_FILE_CREATE = USN_REASON.FILE_CREATE;
        public const uint USN_REASON_FILE_DELETE = USN_REASON.FILE_DELETE;
        public const uint USN_REASON_EA_CHANGE = USN_REASON.EA_CHANGE;
        public const uint USN_REASON_SECURITY_CHANGE = USN_REASON.SECURITY_CHANGE;
        /// <summary>
        /// UsnEntry.OldName returns its stored name only while this bit is set in Reason. With the
        /// bit clear, the getter gives null even if a name was assigned.
        /// </summary>
        public const uint USN_REASON_RENAME_OLD_NAME = USN_REASON.RENAME_OLD_NAME;
        public const uint USN_REASON_RENAME_NEW_NAME = USN_REASON.RENAME_NEW_NAME;
        public const uint USN_REASON_INDEXABLE_CHANGE = USN_REASON.INDEXABLE_CHANGE;
        public const uint USN_REASON_BASIC_INFO_CHANGE = USN_REASON.BASIC_INFO_CHANGE;
        public const uint USN_REASON_HARD_LINK_CHANGE = USN_REASON.HARD_LINK_CHANGE;
        public const uint USN_REASON_COMPRESSION_CHANGE = USN_REASON.COMPRESSION_CHANGE;
        public const uint USN_REASON_ENCRYPTION_CHANGE = USN_REASON.ENCRYPTION_CHANGE;
        public const uint USN_REASON_OBJECT_ID_CHANGE = USN_REASON.OBJECT_ID_CHANGE;
        public const uint USN_REASON_REPARSE_POINT_CHANGE = USN_REASON.REPARSE_POINT_CHANGE;
        public const uint USN_REASON_STREAM_CHANGE = USN_REASON.STREAM_CHANGE;
        public const uint USN_REASON_CLOSE = USN_REASON.CLOSE;
    }
}
