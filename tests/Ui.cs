using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The host's one UI thread: the speaker and the host's user live on it, as in Office.
    /// </summary>
    static class Ui
    {
        private static BlockingCollection<Action> qWork = new BlockingCollection<Action>();

        static Ui()
        {
            Thread objThread = new Thread(delegate () { foreach (Action fnWork in qWork.GetConsumingEnumerable()) fnWork(); });
            objThread.IsBackground = true;
            objThread.SetApartmentState(ApartmentState.STA);
            objThread.Start();
        }

        public static void Run(Action pWork)
        {
            Exception objError = null;
            ManualResetEventSlim objDone = new ManualResetEventSlim();
            qWork.Add(delegate ()
            {
                try { pWork(); } catch (Exception e) { objError = e; }
                objDone.Set();
            });
            objDone.Wait();
            if (objError != null) ExceptionDispatchInfo.Capture(objError).Throw();
        }

        /// <summary>
        /// A document for the host stand-in, in a file of its own.
        /// </summary>
        public static string TextFile(string pText)
        {
            string strPath = Path.GetTempFileName();
            File.WriteAllText(strPath, pText);
            return strPath;
        }

        public static void ClearSettings()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\FlameReader", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\JalriVo", false);
        }

        /// <summary>
        /// Whether pAddIn's handler is on the speaker's ReadEnded event.
        /// </summary>
        public static bool Hooked(object pSpeaker, object pAddIn)
        {
            Delegate objEvent = (Delegate)pSpeaker.GetType().GetField("EventReadEnded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pSpeaker);
            return objEvent != null && Array.Exists(objEvent.GetInvocationList(), d => d.Target == pAddIn);
        }

        /// <summary>
        /// Seconds of audio in a PCM WAV file.
        /// </summary>
        public static double WavSeconds(string pPath, out int pRate, out int pChannels)
        {
            byte[] arrWav = File.ReadAllBytes(pPath);
            pChannels = BitConverter.ToInt16(arrWav, 22);
            pRate = BitConverter.ToInt32(arrWav, 24);
            return (arrWav.Length - 44) / (double)BitConverter.ToInt32(arrWav, 28);
        }
    }
}
