/*
 * Declares the managed side of a COM type library so .NET code can call a native component through
 * three record interfaces, a creatable class and an event source. IDetail, IGenre and IPlayList
 * share the same fourteen calls under the same DispIds: Query takes a SQL string, the others move
 * a current position, report on it, or read and set the current id. PlayListClass has no managed
 * code; each extern member forwards to the COM object. The events interface and delegate let
 * managed code receive InsertRecord notifications.
 */
namespace FennoFen
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// Dual and dispatchable, so callers can bind early through the vtable or late through
    /// IDispatch by DispId. Without an InterfaceType attribute the runtime defaults to dual, which
    /// matches these flags. Because of ComImport, this GUID must equal the IID the native library
    /// registers, or the interface cast fails.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("E4D680DB-4FAE-4E65-848E-78245DF09E8E")]
    [ComImport()]
    public interface IDetail
    {
        
        /// <summary>
        /// Late-bound callers use these DispIds, while early-bound calls use vtable slots taken
        /// from declaration order. Reordering or inserting members here therefore breaks
        /// early-bound calls even if every DispId stays the same.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Query([In(), MarshalAs(UnmanagedType.BStr)] string SQLString);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Requery();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Insert();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update();
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void First();
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Last();
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next();
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Prev();
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsFirst();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsLast();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetRecordCount();
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetCurrentId();
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCurrentId([In()] int currentId);
        
        /// <summary>
        /// The DispIds jump from 14 to 20, but the vtable slot still follows directly after
        /// SetCurrentId. Only late-bound callers see the gap.
        /// </summary>
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertToPlayList([In(), MarshalAs(UnmanagedType.BStr)] string PlayList);
        
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveFromPlayList([In(), MarshalAs(UnmanagedType.BStr)] string PlayList);
    }
    
    /// <summary>
    /// Same fourteen members and DispIds as IDetail's first fourteen, but a different IID. A COM
    /// object exposing one of these interfaces need not expose the others.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("63E76CCC-1988-42E0-AAC8-B549B99A8493")]
    [ComImport()]
    public interface IGenre
    {
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Query([In(), MarshalAs(UnmanagedType.BStr)] string SQLString);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Requery();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Insert();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update();
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void First();
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Last();
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next();
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Prev();
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsFirst();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsLast();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetRecordCount();
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetCurrentId();
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCurrentId([In()] int currentId);
    }
    
    /// <summary>
    /// Also mirrors the shared fourteen calls. PlayListClass lists this interface, so a new
    /// instance can be used through it directly.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("53CE394D-FBAF-4B10-9B76-27B4DEBC6EA0")]
    [ComImport()]
    public interface IPlayList
    {
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Query([In(), MarshalAs(UnmanagedType.BStr)] string SQLString);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Requery();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Insert();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update();
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void First();
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Last();
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next();
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Prev();
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsFirst();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsLast();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetRecordCount();
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetCurrentId();
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCurrentId([In()] int currentId);
    }
    
    /// <summary>
    /// Marked as dispatch-only, so the source calls it solely through IDispatch::Invoke by DispId,
    /// and member order does not matter here.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("641658C0-31C3-4585-8608-772EDB9520FE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface _IAudioLibrary2Events
    {
        
        /// <summary>
        /// InsertRecord takes no arguments and returns nothing, so a handler learns only that the
        /// event fired.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertRecord();
    }
    
    /// <summary>
    /// With ComImport and FCanCreate, creating an instance runs CoCreateInstance with this CLSID,
    /// so the class must be registered on the machine. ClassInterface None means no class interface
    /// is generated, and clients reach the members through the listed interfaces.
    /// </summary>
    [Guid("CADECAA8-A016-4160-A76A-180386F4F32A")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class PlayListClass : IPlayList, PlayList
    {
        
        /// <summary>
        /// Each member is extern with InternalCall and has no managed body, so the runtime forwards
        /// the call to the underlying COM object. Members of a ComImport class are declared
        /// virtual, as every one here is.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Query([In(), MarshalAs(UnmanagedType.BStr)] string SQLString);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Requery();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Insert();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Update();
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Delete();
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void First();
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Last();
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next();
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Prev();
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool IsFirst();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool IsLast();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetRecordCount();
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetCurrentId();
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetCurrentId([In()] int currentId);
    }
    
    /// <summary>
    /// Hidden from COM and used only on the managed side. Its void, parameterless signature matches
    /// InsertRecord, so handlers of this type can be attached to that event.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IAudioLibrary2Events_InsertRecordEventHandler();
}
