/*
 * Declares the dual COM interface behind AudioLibrary2Class, callable both through its vtable and
 * by DispId through IDispatch.
 */
using System;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// Because the interface is dual, member order fixes vtable slots: reordering or inserting
    /// members breaks early-bound calls even if DispIds stay.
    /// </summary>
    [Guid("708D4BFE-E192-49C8-9575-DCBEA682B7D8")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IAudioLibrary2
    {
        [DispId(1)]
        void DBOpen([In][MarshalAs(UnmanagedType.BStr)] string FileName);

        [DispId(2)]
        void DBClose();

        [DispId(3)]
        void DBCommit();

        [DispId(4)]
        void DBRollback();

        [DispId(10)]
        bool InsertFromFile([In][MarshalAs(UnmanagedType.BStr)] string FileName);

        [DispId(11)]
        int InsertFromFolder([In][MarshalAs(UnmanagedType.BStr)] string FolderName, [In] bool SubFolder);

        [DispId(50)]
        void Register([In][MarshalAs(UnmanagedType.BStr)] string strUser, [In][MarshalAs(UnmanagedType.BStr)] string strPassword);        
    }
}
