/*
 * Declares managed views of the Windows Task Scheduler COM interfaces, with only a few members. A
 * caller connects an ITaskService, asks it for an ITaskFolder by path, then deletes a named task
 * from that folder. ComImport with the fixed GUIDs binds each interface to the existing COM type
 * instead of defining a new one.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// TypeIdentifier together with the GUID lets this local declaration be treated as the same
    /// type as other declarations of this COM interface.
    /// </summary>
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("8CFAC062-A080-4C15-9A88-AA7C2AF80DFC")]
    [ComImport]
    [DefaultMember("Path")]
    public interface ITaskFolder
    {
        [DispId(0)]
        string Path
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(9)]
        void DeleteTask([In][MarshalAs(UnmanagedType.BStr)] string Name, [In] int flags);
    }

    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("2FABA4C7-4DA9-4013-9697-20CC3FD40F85")]
    [ComImport]
    [DefaultMember("TargetServer")]
    public interface ITaskService
    {
        /// <summary>
        /// The service must be connected before a folder can be fetched. A backslash path names the
        /// root folder.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        ITaskFolder GetFolder([In][MarshalAs(UnmanagedType.BStr)] string Path);

        /// <summary>
        /// Each argument is marshaled as a VARIANT and may be omitted; omitted arguments are sent
        /// as missing values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(4)]
        void Connect([In][Optional][MarshalAs(UnmanagedType.Struct)] object serverName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object user, [In][Optional][MarshalAs(UnmanagedType.Struct)] object domain, [In][Optional][MarshalAs(UnmanagedType.Struct)] object password);

        [DispId(0)]
        string TargetServer
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
