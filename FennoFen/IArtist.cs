/*
 * Declares the dual interface ArtistClass uses to reach the COM artist object; its fourteen
 * members match IAlbum in name, order and DispId.
 */
using System;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// Member order sets the vtable layout for early binding and DispIds set the IDispatch ids, so
    /// both must match the component's type library.
    /// </summary>
    [Guid("088AF1A3-346C-48B4-B8A6-DA56BBD605EB")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IArtist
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
