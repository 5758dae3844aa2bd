using System;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// Dual interface; reordering members would shift the vtable slots used by early-bound callers.
    /// </summary>
    [Guid("B5E33D7E-4157-40DB-B24B-B8A47656381C")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IGenre
    {
        /// <summary>
        /// Runs the given SQL text and replaces the current genre result set.
        /// </summary>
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
