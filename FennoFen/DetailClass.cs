/*
 * Wraps a detail object from a COM component. It carries the same fourteen members, with DispIds 1
 * to 14, as the album, artist and genre wrappers, plus two members taking a playlist name. Like
 * them, every member is an extern InternalCall stub that the runtime forwards through IDetail to
 * the component.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// This class ID selects the COM class to instantiate; ClassInterface None leaves IDetail as
    /// the route for every call.
    /// </summary>
    [Guid("533BF315-2F86-4505-B741-9CA948B39074")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class DetailClass : IDetail, Detail
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Query([In][MarshalAs(UnmanagedType.BStr)] string SQLString);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Requery();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Insert();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void Update();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Delete();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void First();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void Last();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void Prev();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern bool IsFirst();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern bool IsLast();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern int GetRecordCount();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern int GetCurrentId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void SetCurrentId([In] int currentId);

        /// <summary>
        /// DispIds 20 and 21 sit outside the shared range 1 to 14, so late-bound callers must use
        /// these exact numbers; the name is passed as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void InsertToPlayList([In][MarshalAs(UnmanagedType.BStr)] string PlayList);

        /// <summary>
        /// As with every member here, a failing HRESULT surfaces as an exception rather than a
        /// return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void RemoveFromPlayList([In][MarshalAs(UnmanagedType.BStr)] string PlayList);
    }
}
