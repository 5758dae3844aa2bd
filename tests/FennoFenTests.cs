/*
 * Checks an audio library database through its interop classes. Each test gets its own temporary
 * folder holding a music/sub tree, with library.db opened by the constructor and closed by
 * Dispose; xUnit makes a new class instance per test, so every test starts on an empty database.
 * Tagged MP3 files written by FennoFenExample.MakeMp3 are imported with InsertFromFile or
 * InsertFromFolder. The record sets (Album, Artist, Genre, Detail, PlayList) are then queried with
 * SQL to see what was stored. Transactions, import counting, cursor movement and playlist
 * membership each get their own test.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Examples;
using FennoFen;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The interop types on the AudioLibrary2 stand-in server (libole32.so).
    /// </summary>
    public class FennoFenTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder per instance keeps each test's files and database apart from every
        /// other test's.
        /// </summary>
        private string strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private string strDb;
        /// <summary>
        /// Record sets built later are never handed this object, yet the tests expect them to see
        /// what it imports, as in the Album requery at the end of the record-set test.
        /// </summary>
        private AudioLibrary2 objLibrary = new AudioLibrary2();

        public FennoFenTests()
        {
            // Making music/sub up front lets Mp3 write "sub/two.mp3" without creating the folder,
            // and gives InsertFromFolder a nested folder to recurse into or skip.
            Directory.CreateDirectory(Path.Combine(strFolder, "music", "sub"));
            strDb = Path.Combine(strFolder, "library.db");
            objLibrary.DBOpen(strDb);
        }

        public void Dispose() { objLibrary.DBClose(); }

        /// <summary>
        /// pName may carry a subfolder ("sub/two.mp3"); the returned path is what InsertFromFile
        /// takes and what Detail.FileName is later compared with.
        /// </summary>
        private string Mp3(string pName, string pTitle, string pArtist, string pAlbum, string pGenre)
        {
            string strPath = Path.Combine(strFolder, "music", pName);
            FennoFenExample.MakeMp3(strPath, pTitle, pArtist, pAlbum, pGenre);
            return strPath;
        }

        /// <summary>
        /// Declared dynamic so one helper can count rows for Detail, Artist or PlayList alike; the
        /// set is left on the new result.
        /// </summary>
        private static int Count(dynamic pSet, string pSql)
        {
            pSet.Query(pSql);
            return pSet.GetRecordCount();
        }

        [Fact]
        public void Commit_IsKeptAfterReopening_AndRollbackDropsTheImport()
        {
            string strOne = Mp3("one.mp3", "One", "Ann", "First", "Jazz");
            Assert.True(objLibrary.InsertFromFile(strOne));
            objLibrary.DBCommit();
            Assert.True(objLibrary.InsertFromFile(Mp3("two.mp3", "Two", "Ann", "First", "Jazz")));
            objLibrary.DBRollback();
            // Closing and reopening the same file shows only what persisted: one Detail row, and
            // it is the committed one.mp3, so the rolled-back two.mp3 left nothing behind.
            objLibrary.DBClose();
            objLibrary.DBOpen(strDb);
            Detail objDetails = new Detail();
            Assert.Equal(1, Count(objDetails, "SELECT id FROM Detail"));
            Assert.Equal(1, Count(objDetails, "SELECT id FROM Detail WHERE FileName = '" + strOne + "' AND Title = 'One'"));
        }

        [Fact]
        public void InsertFromFile_AddsATaggedMp3WithItsArtistAlbumAndGenre_AndRefusesATextFile()
        {
            // The non-ASCII title checks that tag text survives the trip into the Title column and
            // matches again in a SQL comparison.
            Assert.True(objLibrary.InsertFromFile(Mp3("one.mp3", "Ünïcode", "Ann", "First", "Jazz")));
            string strText = Path.Combine(strFolder, "notes.mp3");
            // Text content behind an .mp3 name must be refused, so the extension alone does not
            // admit a file.
            File.WriteAllText(strText, "not audio");
            Assert.False(objLibrary.InsertFromFile(strText));
            // Joining all four tables checks that artist, album and genre were stored as rows of
            // their own and linked to the track by id; the next count shows the refused file added
            // no track.
            Assert.Equal(1, Count(new Detail(), "SELECT d.id FROM Detail d JOIN Artist a ON a.id = d.ArtistId JOIN Album b ON b.id = d.AlbumId"
                + " JOIN Genre g ON g.id = d.GenreId WHERE d.Title = 'Ünïcode' AND a.Name = 'Ann' AND b.Name = 'First' AND g.Name = 'Jazz'"));
            Assert.Equal(1, Count(new Detail(), "SELECT id FROM Detail"));
        }

        [Fact]
        public void InsertFromFolder_CountsWhatItAdded_WithAndWithoutSubFolders_AndNothingInAnEmptyFolder()
        {
            Mp3("one.mp3", "One", "Ann", "First", "Jazz");
            Mp3("sub/two.mp3", "Two", "Bo", "Second", "Folk");
            Directory.CreateDirectory(Path.Combine(strFolder, "empty"));
            // Worked through: the empty folder adds 0; music without subfolders finds only one.mp3
            // and adds 1; with subfolders it finds both files but returns 1, so the count is of
            // new tracks only. The two artists, Ann and Bo, confirm that sub/two.mp3 came in on
            // the second pass.
            Assert.Equal(0, objLibrary.InsertFromFolder(Path.Combine(strFolder, "empty"), true));
            Assert.Equal(1, objLibrary.InsertFromFolder(Path.Combine(strFolder, "music"), false));
            Assert.Equal(1, objLibrary.InsertFromFolder(Path.Combine(strFolder, "music"), true));
            Assert.Equal(2, Count(new Artist(), "SELECT id FROM Artist"));
        }

        [Fact]
        public void Register_IsRefused()
        {
            Assert.Throws<COMException>(() => objLibrary.Register("user", "password"));
        }

        [Fact]
        public void EveryRecordSet_Queries_Inserts_Updates_Deletes_AndRequerySeesNewRows()
        {
            foreach (dynamic objSet in new object[] { new Album(), new Artist(), new Genre(), new Detail(), new PlayList() })
            {
                // Strips "Class" so that a runtime type named like AlbumClass still yields the
                // table name Album; for a type already named Album the text is unchanged.
                objSet.Query("SELECT id FROM " + objSet.GetType().Name.Replace("Class", ""));
                Assert.Equal(0, objSet.GetRecordCount());
                objSet.Insert();
                objSet.Insert();
                // After two blank inserts the cursor sits on the newest row, and this id must
                // survive Update and Requery.
                int iSecond = objSet.GetCurrentId();
                objSet.Update();
                objSet.Requery();
                Assert.Equal(2, objSet.GetRecordCount());
                Assert.Equal(iSecond, objSet.GetCurrentId());
                // Delete removes the current row; after requery one row is left and the cursor is
                // on a different id.
                objSet.Delete();
                objSet.Requery();
                Assert.Equal(1, objSet.GetRecordCount());
                Assert.NotEqual(iSecond, objSet.GetCurrentId());
            }
            Album objAlbums = new Album();
            objAlbums.Query("SELECT id FROM Album");
            objLibrary.InsertFromFile(Mp3("one.mp3", "One", "Ann", "First", "Jazz"));
            // The album count is 2, the blank album from the loop plus "First" from the import, so
            // Requery reruns the stored query against current data.
            objAlbums.Requery();
            Assert.Equal(2, objAlbums.GetRecordCount());
        }

        [Fact]
        public void Cursor_WalksBothWays_StopsAtEitherEnd_AndMovesOnlyToIdsInTheSet()
        {
            Artist objArtists = new Artist();
            objArtists.Query("SELECT id FROM Artist");
            objArtists.Insert();
            objArtists.Insert();
            objArtists.Insert();
            // Three inserts into a fresh table give ids 1, 2 and 3; ordered descending, the set
            // starts on 3.
            objArtists.Query("SELECT id FROM Artist ORDER BY id DESC");
            Assert.True(objArtists.IsFirst());
            Assert.Equal(3, objArtists.GetCurrentId());
            Assert.Throws<COMException>(() => objArtists.Prev());
            objArtists.Next();
            Assert.False(objArtists.IsFirst() || objArtists.IsLast());
            objArtists.Last();
            Assert.True(objArtists.IsLast());
            Assert.Throws<COMException>(() => objArtists.Next());
            // A failed Next leaves the cursor where it was, on id 1, the last row.
            Assert.Equal(1, objArtists.GetCurrentId());
            objArtists.Prev();
            Assert.Equal(2, objArtists.GetCurrentId());
            objArtists.SetCurrentId(3);
            Assert.True(objArtists.IsFirst());
            // An id outside the set throws and leaves the cursor on 3.
            Assert.Throws<COMException>(() => objArtists.SetCurrentId(99));
            Assert.Equal(3, objArtists.GetCurrentId());
        }

        [Fact]
        public void Detail_PutsTheCurrentTrackInAPlayListAndTakesItOut()
        {
            objLibrary.InsertFromFile(Mp3("one.mp3", "One", "Ann", "First", "Jazz"));
            objLibrary.InsertFromFile(Mp3("two.mp3", "Two", "Ann", "First", "Jazz"));
            Detail objDetails = new Detail();
            objDetails.Query("SELECT id FROM Detail WHERE Title = 'Two'");
            objDetails.InsertToPlayList("Car");
            objDetails.InsertToPlayList("Home");
            Assert.Equal(1, Count(new PlayList(), "SELECT id FROM PlayList WHERE Name = 'Car'"));
            Detail objInCar = new Detail();
            // A Detail set queried through the DetailId column of PlayList must land on track
            // Two's id, which checks what the Car row points at.
            objInCar.Query("SELECT DetailId FROM PlayList WHERE Name = 'Car'");
            Assert.Equal(objDetails.GetCurrentId(), objInCar.GetCurrentId());
            objDetails.RemoveFromPlayList("Car");
            Assert.Equal(0, Count(new PlayList(), "SELECT id FROM PlayList WHERE Name = 'Car'"));
            // Removing the track from Car leaves its Home entry in place.
            Assert.Equal(1, Count(new PlayList(), "SELECT id FROM PlayList WHERE Name = 'Home'"));
        }
    }
}
