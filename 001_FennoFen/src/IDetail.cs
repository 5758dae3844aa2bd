using System;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// Dual interface; the declaration order sets the vtable slots, and the playlist methods must
    /// stay after the cursor methods.
    /// </summary>
    [Guid("533BF315-2F86-4505-B741-9CA948B39074")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IDetail
    {
        [DispId(1)]
        void Query([In][MarshalAs(UnmanagedType.BStr)] string SQLString);

        [DispId(2)]
        void Requery();

        [DispId(3)]
        void Insert();

        [DispId(4)]
        void Update();

        [DispId(5)]
        void Delete();

        [DispId(6)]
        void First();

        [DispId(7)]
        void Last();

        [DispId(8)]
        void Next();

        [DispId(9)]
        void Prev();

        [DispId(10)]
        bool IsFirst();

        [DispId(11)]
        bool IsLast();

        [DispId(12)]
        int GetRecordCount();

        [DispId(13)]
        int GetCurrentId();

        [DispId(14)]
        void SetCurrentId([In] int currentId);

        /// <summary>
        /// Playlist membership is changed for the current record, so position the cursor first.
        /// </summary>
        [DispId(20)]
        void InsertToPlayList([In][MarshalAs(UnmanagedType.BStr)] string PlayList);

        [DispId(21)]
        void RemoveFromPlayList([In][MarshalAs(UnmanagedType.BStr)] string PlayList);
    }
}
