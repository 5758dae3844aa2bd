using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Examples;
using Microsoft.Office.Core;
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
        /// Clicks Option and, in the options window, chooses what is given (null: left as it is)
        /// and clicks OK; true once the window has closed.
        /// </summary>
        public static bool ChooseOptions(CommandBarButton pOption, string pVoice, int? pRate, string pFormat)
        {
            Form objShown = null;
            OfficeHost.OnWindow = delegate (Form f)
            {
                objShown = f;
                ComboBox[] arrCombos = OfficeHost.AllControls(f).OfType<ComboBox>().ToArray();
                if (pVoice != null) arrCombos[0].SelectedItem = pVoice;
                if (pRate != null) OfficeHost.AllControls(f).OfType<TrackBar>().First().Value = pRate.Value;
                if (pFormat != null) arrCombos[1].SelectedItem = pFormat;
                ((IButtonControl)f.AcceptButton).PerformClick();
            };
            try
            {
                pOption.Execute();
                return OfficeHost.Pump(2000, () => objShown != null && objShown.IsDisposed);
            }
            finally
            {
                OfficeHost.OnWindow = null;
            }
        }

        /// <summary>
        /// Clicks Save, answers the dialog with pPath (a .wav) and measures the file.
        /// </summary>
        public static double SaveWav(CommandBarButton pSave, string pPath, out int pRate, out int pChannels)
        {
            OfficeHost.SaveAnswers.Enqueue(pPath);
            pSave.Execute();
            return WavSeconds(pPath, out pRate, out pChannels);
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
