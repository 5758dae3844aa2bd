using System;
using System.Runtime.InteropServices;
namespace FennoFen
{
    /// <summary>
    /// The coclass interfaces: each carries its class's default interface and its Guid, and
    /// names the class that new creates.
    /// </summary>
    [Guid("A8224CFF-3600-4725-9617-2F57CAFD73EC")]
    [CoClass(typeof(AlbumClass))]
    [ComImport]
    public interface Album : IAlbum
    {
    }

    [Guid("088AF1A3-346C-48B4-B8A6-DA56BBD605EB")]
    [CoClass(typeof(ArtistClass))]
    [ComImport]
    public interface Artist : IArtist
    {
    }

    [Guid("63E76CCC-1988-42E0-AAC8-B549B99A8493")]
    [CoClass(typeof(GenreClass))]
    [ComImport]
    public interface Genre : IGenre
    {
    }

    [Guid("E4D680DB-4FAE-4E65-848E-78245DF09E8E")]
    [CoClass(typeof(DetailClass))]
    [ComImport]
    public interface Detail : IDetail
    {
    }

    [Guid("53CE394D-FBAF-4B10-9B76-27B4DEBC6EA0")]
    [CoClass(typeof(PlayListClass))]
    [ComImport]
    public interface PlayList : IPlayList
    {
    }

    [Guid("708D4BFE-E192-49C8-9575-DCBEA682B7D8")]
    [CoClass(typeof(AudioLibrary2Class))]
    [ComImport]
    public interface AudioLibrary2 : IAudioLibrary2, _IAudioLibrary2Events_Event
    {
    }

    /// <summary>
    /// The managed face of the event interface: subscribing goes through the event provider,
    /// which advises a sink on the object's connection point.
    /// </summary>
    [ComEventInterface(typeof(_IAudioLibrary2Events), typeof(_IAudioLibrary2Events_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IAudioLibrary2Events_Event
    {
        event _IAudioLibrary2Events_InsertRecordEventHandler InsertRecord;
    }
}
