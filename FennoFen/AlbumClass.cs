/*
 * Gives managed code a creatable wrapper for an album object implemented in a COM component. No
 * member has a body: each is extern with InternalCall, so the runtime forwards the call through
 * IAlbum to the COM object, and what each method does is decided by the component.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// The Guid is the class ID the runtime uses to create the COM object; with ClassInterface None
    /// no class interface is generated, so all calls go through IAlbum.
    /// </summary>
    [Guid("6EEF2632-66BE-4EBF-96A3-0E2E3EC0071E")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class AlbumClass : IAlbum, Album
    {
        /// <summary>
        /// The string is passed as a BSTR; because the method is not PreserveSig, a failing HRESULT
        /// from the component is thrown as an exception.
        /// </summary>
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
    }
}
