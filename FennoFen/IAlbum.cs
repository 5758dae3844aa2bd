/*
 * Declares the dual COM interface that AlbumClass forwards its calls through, callable both by
 * vtable slot and by DispId.
 */
using System;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// The Guid is the interface ID; member order here defines vtable slots, so methods must not be
    /// reordered or inserted between others.
    /// </summary>
    [Guid("A8224CFF-3600-4725-9617-2F57CAFD73EC")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IAlbum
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
    }
}
