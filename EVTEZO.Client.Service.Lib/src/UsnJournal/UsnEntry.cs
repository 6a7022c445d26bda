using Microsoft.Win32.SafeHandles;
using System;
using System.Management;
using System.Runtime.InteropServices;


namespace EVTEZO.Client.Service.Lib.UsnJournal
{
    /// <summary>
    /// An entry of a USN Journal.
    /// </summary>
    [Serializable]
    class UsnEntry : IComparable<UsnEntry>
    {

        /// <summary>The size of the record excluding the file name</summary>
        public uint RecordLength
        {
            get { return _recordLength; }
        }

        /// <summary>The update sequence number (USN)</summary>
        public Int64 USN
        {
            get { return _usn; }
        }

        /// <summary>The file reference number</summary>
        public UInt64 FileReferenceNumber
        {
            get { return _frn; }
        }

        /// <summary>The parent file reference number</summary>
        public UInt64 ParentFileReferenceNumber
        {
            get { return _pfrn; }
        }

        /// <summary>The reason for the update</summary>
        public UInt32 Reason
        {
            get { return _reason; }
        }

        /// <summary>The file name</summary>
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>The old file name</summary>
        public String OldName
        {
            get
            {
                return (_reason & Usn.USN_REASON_RENAME_OLD_NAME) == 0 ? null : _oldName;
            }
            set { _oldName = value; }
        }

        /// <summary>Whether the entry is a folder</summary>
        public Boolean IsFolder
        {
            get
            {
                // if file attributes has directory flag set
                return (_fileAttributes & 0x00000010) == 0 ? false : true;
            }
        }

        /// <summary>The full name of this entry</summary>
        public String FullName { get; set; }

        /// <summary>The size of the file in bytes</summary>
        public Int64 FileSize { get; set; }

        /// <summary>The file path</summary>
        public String FilePath { get; set; }

        public Boolean IsDRM { get; set; }

        public String MainLabelId { get; set; }

        public String MainLabelName { get; set; }

        public String Owner { get; set; }

        public Boolean IsProtected { get; set; }

        public String SubLabelId { get; set; }

        public String LabelingSiteId { get; set; }

        public int Sensitivity { get; set; }

        public DateTime? LastFileAccessTime { get; set; }

        public DateTime? LastFileWriteTime { get; set; }

        // member vars:
        private readonly UInt32 _recordLength;
        private readonly Int64 _usn;

        private readonly UInt64 _frn;
        private readonly UInt64 _pfrn;
        private readonly UInt32 _reason;
        private String _name;
        private String _oldName;
        private readonly UInt32 _fileAttributes;

        // data structure offsets:
        private const int _offset_FileRefNumber = 8;
        private const int _offset_ParentFileRefNumber = 16;
        private const int _offset_USN = 24;
        private const int _offset_Reason = 40;
        private const int _offset_FileAttributes = 52;
        private const int _offset_FileNameLength = 56;
        private const int _offset_FileName = 58;

        /// <summary>
        /// Every read-only field stays zero, so such an entry has no USN or reference numbers,
        /// IsFolder is false and OldName is always null.
        /// </summary>
        public UsnEntry() { }

        /// <summary>
        /// Initializes a new instance of an entry, reading the imformation from the USN journal data returned by calling DeviceIoControl.
        /// </summary>
        /// <param name="ptrToUsnRecord">A pointer to the record.</param>
        public UsnEntry(IntPtr ptrToUsnRecord)
        {
            // see http://msdn.microsoft.com/en-us/library/aa365722.aspx
            _recordLength = (UInt32)Marshal.ReadInt32(ptrToUsnRecord);
            // Offsets follow the USN_RECORD_V2 layout. Casting the Int64 read to UInt64
            // reinterprets the bits, so reference numbers with the top bit set come back unchanged
            // instead of negative.
            _frn = (UInt64)(Marshal.ReadInt64(ptrToUsnRecord, _offset_FileRefNumber));
            _pfrn = (UInt64)(Marshal.ReadInt64(ptrToUsnRecord, _offset_ParentFileRefNumber));
            _usn = Marshal.ReadInt64(ptrToUsnRecord, _offset_USN);
            _reason = (UInt32)(Marshal.ReadInt32(ptrToUsnRecord, _offset_Reason));
            _fileAttributes = (UInt32)(Marshal.ReadInt32(ptrToUsnRecord, _offset_FileAttributes));
            // This length is in bytes and the name is not null-terminated, so it must be passed
            // explicitly. For example, 16 bytes gives an 8-character name.
            Int16 fileNameLength = Marshal.ReadInt16(ptrToUsnRecord, _offset_FileNameLength);
            // The field at offset 58 holds the byte offset of the name from the record start, not
            // the name itself, so the name is read relative to the record pointer.
            Int16 offsetToFileName = Marshal.ReadInt16(ptrToUsnRecord, _offset_FileName);

            // the file name is Unicode so 2 bytes = 1 char:
            _name = Marshal.PtrToStringUni(new IntPtr(ptrToUsnRecord.ToInt64() + offsetToFileName), fileNameLength / 2);
        }

        /// <summary>
        /// Compare one entry to another
        /// </summary>
        /// <param name="other">The other entry to compare to</param>
        /// <returns>See CompareTo</returns>
        public int CompareTo(UsnEntry other)
        {
            // A null other throws, so collections holding null entries cannot be sorted with this
            // comparison.
            if (other == null)
                throw new ArgumentNullException("other");

            // Entries are ordered by FullName, ignoring case with the invariant culture. A null
            // FullName sorts before any named entry, and two null names compare equal.
            return String.Compare(FullName, other.FullName, StringComparison.InvariantCultureIgnoreCase);
        }

    }
}
