/*
 * Exposes a genre object from a COM component as a creatable managed class. Its fourteen methods
 * carry the same names and DispIds 1 to 14 as the album and artist wrappers; each is an extern
 * InternalCall stub that the runtime forwards through IGenre to the component.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// Class ID for creating the COM object; if no class is registered under it, creation fails
    /// with an exception.
    /// </summary>
    [Guid("B5E33D7E-4157-40DB-B24B-B8A47656381C")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class GenreClass : IGenre, Genre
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

        /// <summary>
        /// The id crosses as a plain 32-bit integer; how the component handles an id it does not
        /// know is decided in the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void SetCurrentId([In] int currentId);
    }
}
