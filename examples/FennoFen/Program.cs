// The FennoFen library in short: open a database, import a folder of small tagged MP3 files
// (made here with sox and lame), walk albums, artists, genres and details, put details in a
// playlist and read it back, commit, reopen and count.
//
//   FennoFenExample.exe [FOLDER]     (the database and the MP3s go in FOLDER, a new one by default)
using System;
using System.Diagnostics;
using System.IO;
using FennoFen;

namespace Examples
{
    public static class FennoFenExample
    {
        /// <summary>
        /// A second of tone as an MP3 with an ID3 tag.
        /// </summary>
        public static void MakeMp3(string pPath, string pTitle, string pArtist, string pAlbum, string pGenre)
        {
            // The tone first goes to a WAV file next to the target; lame encodes and tags it, and
            // it is then deleted.
            string strWav = pPath + ".wav";
            // With -n, sox reads no input and synthesizes one second of a 440 Hz sine, mono, at
            // 22050 samples a second.
            Run("sox", "-n -r 22050 -c 1 \"" + strWav + "\" synth 1 sine 440");
            // Title, artist, album and genre go only into an ID3v2 tag; every value and path is
            // quoted, so names with spaces stay one argument.
            Run("lame", "--quiet --id3v2-only --tt \"" + pTitle + "\" --ta \"" + pArtist + "\" --tl \"" + pAlbum + "\" --tg \"" + pGenre + "\" \"" + strWav + "\" \"" + pPath + "\"");
            File.Delete(strWav);
        }

        private static void Run(string pProgram, string pArguments)
        {
            using (Process objProcess = Process.Start(new ProcessStartInfo(pProgram, pArguments) { UseShellExecute = false }))
            {
                objProcess.WaitForExit();
                // A nonzero exit becomes an IOException, so Main stops at the first tool that
                // fails.
                if (objProcess.ExitCode != 0) throw new IOException(pProgram + " failed");
            }
        }

        /// <summary>
        /// Each record's id, first to last.
        /// </summary>
        public static string Walk(IAlbum pSet)
        {
            string strIds = "";
            // An empty set returns before First is called.
            if (pSet.GetRecordCount() == 0) return strIds;
            // The loop has no exit test of its own and returns once IsLast reports the current
            // record; with ids 3 and 5 it builds " 3 5" and returns "3 5".
            for (pSet.First(); ; pSet.Next())
            {
                strIds += " " + pSet.GetCurrentId();
                if (pSet.IsLast()) return strIds.Trim();
            }
        }

        public static int Main(string[] args)
        {
            // Without an argument, everything goes into a new folder under the temp directory,
            // named by a fresh Guid.
            string strFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Creating music\more creates music as well; three.mp3 is placed one level down.
            Directory.CreateDirectory(Path.Combine(strFolder, "music", "more"));
            // Two tracks share artist, album and genre; the third differs in all three.
            MakeMp3(Path.Combine(strFolder, "music", "one.mp3"), "One", "Ann", "First", "Jazz");
            MakeMp3(Path.Combine(strFolder, "music", "two.mp3"), "Two", "Ann", "First", "Jazz");
            MakeMp3(Path.Combine(strFolder, "music", "more", "three.mp3"), "Three", "Bo", "Second", "Folk");
            string strDb = Path.Combine(strFolder, "library.db");

            AudioLibrary2 objLibrary = new AudioLibrary2();
            objLibrary.DBOpen(strDb);
            Console.WriteLine("imported " + objLibrary.InsertFromFolder(Path.Combine(strFolder, "music"), true) + " files");

            Album objAlbums = new Album();
            objAlbums.Query("SELECT id FROM Album ORDER BY Name");
            Console.WriteLine("albums: " + objAlbums.GetRecordCount() + " (ids " + Walk(objAlbums) + ")");
            Artist objArtists = new Artist();
            objArtists.Query("SELECT id FROM Artist");
            Console.WriteLine("artists: " + objArtists.GetRecordCount());
            Genre objGenres = new Genre();
            objGenres.Query("SELECT id FROM Genre");
            Console.WriteLine("genres: " + objGenres.GetRecordCount());

            Detail objDetails = new Detail();
            objDetails.Query("SELECT id FROM Detail WHERE ArtistId = (SELECT id FROM Artist WHERE Name = 'Ann')");
            Console.WriteLine("Ann's tracks: " + objDetails.GetRecordCount());
            // Each of Ann's tracks is added to the playlist Favourites; the loop leaves after the
            // record that IsLast reports.
            for (objDetails.First(); ; objDetails.Next())
            {
                objDetails.InsertToPlayList("Favourites");
                if (objDetails.IsLast()) break;
            }
            PlayList objPlayList = new PlayList();
            objPlayList.Query("SELECT id FROM PlayList WHERE Name = 'Favourites'");
            Console.WriteLine("playlist Favourites: " + objPlayList.GetRecordCount() + " tracks");

            // The commit comes before the close, and the same file is then reopened so the count
            // shows what was kept on disk.
            objLibrary.DBCommit();
            objLibrary.DBClose();
            objLibrary.DBOpen(strDb);
            objDetails.Query("SELECT id FROM Detail");
            Console.WriteLine("after reopening: " + objDetails.GetRecordCount() + " tracks");
            try
            {
                objLibrary.Register("user", "password");
            }
            catch (Exception e)
            {
                // The output prints the exception's type and its HRESULT as eight hex digits, and
                // the program still goes on to close the database.
                Console.WriteLine("Register refused: " + e.GetType().Name + " 0x" + e.HResult.ToString("X8"));
            }
            objLibrary.DBClose();
            return 0;
        }
    }
}
