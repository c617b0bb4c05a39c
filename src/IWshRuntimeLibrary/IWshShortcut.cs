/*
 * Declares the COM interface of a Windows Script Host shortcut object, so that .lnk files can be
 * read, configured and written through interop. Each property is bound to a dispatch id and
 * marshals its strings as BSTR. Values set on the properties reach disk only when Save is called.
 * TypeIdentifier marks this as an embedded interop type, matched to the COM interface by its GUID.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [TypeIdentifier]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [DefaultMember("FullName")]
    public interface IWshShortcut
    {
        /// <summary>
        /// Read-only path of the shortcut file itself, and also the interface's default member.
        /// </summary>
        [DispId(0)]
        string FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1000)]
        string Arguments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1000)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1000)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1001)]
        string Description
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1001)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1001)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1003)]
        string IconLocation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1003)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1003)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Path of the file or program the shortcut opens.
        /// </summary>
        [DispId(1005)]
        string TargetPath
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1007)]
        string WorkingDirectory
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1007)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1007)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Writes the shortcut to the path in FullName; property changes are lost if this is never
        /// called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2001)]
        void Save();
    }
}
