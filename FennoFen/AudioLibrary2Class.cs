/*
 * Wraps the COM object whose methods take a database file name, a file or folder to insert from,
 * and a user name and password, and which raises InsertRecord through the _IAudioLibrary2Events
 * source interface. All methods are extern InternalCall stubs forwarded to the component.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// ComSourceInterfaces names the event interface the component fires, which is what lets the
    /// extern InsertRecord event be subscribed from managed code.
    /// </summary>
    [Guid("1412D385-1588-47A7-B529-2E91BF541C22")]
    [ComSourceInterfaces(typeof(_IAudioLibrary2Events))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class AudioLibrary2Class : IAudioLibrary2, AudioLibrary2, _IAudioLibrary2Events_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void DBOpen([In][MarshalAs(UnmanagedType.BStr)] string FileName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void DBClose();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void DBCommit();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void DBRollback();

        /// <summary>
        /// DispIds jump from 4 to 10 and later to 50; late-bound callers depend on these exact
        /// numbers, so they must stay in step with IAudioLibrary2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern bool InsertFromFile([In][MarshalAs(UnmanagedType.BStr)] string FileName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern int InsertFromFolder([In][MarshalAs(UnmanagedType.BStr)] string FolderName, [In] bool SubFolder);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(50)]
        public virtual extern void Register([In][MarshalAs(UnmanagedType.BStr)] string strUser, [In][MarshalAs(UnmanagedType.BStr)] string strPassword);

        /// <summary>
        /// Raised by the component after it inserts a record.
        /// </summary>
        public virtual extern event _IAudioLibrary2Events_InsertRecordEventHandler InsertRecord;
    }
}
