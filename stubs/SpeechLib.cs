// Stand-in for the SAPI 5 speech library (SpeechLib). The voices are espeak-ng's. Speech to a
// file stream is made by espeak-ng and put into the stream's format by sox. The sound device
// is not rebuilt: speaking to it makes no sound, but its Word events (places found in the text)
// and EndStream arrive paced through the message loop of the thread that made the voice, and
// Pause, Resume and a purging Speak act on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace SpeechLib
{
    /// <summary>
    /// Imitates the SAPI voice objects. Each SpVoice keeps one queue of word matches, a count of
    /// streams and a timer. Speak to the device fills the queue, and timer ticks raise Word for
    /// each match and then EndStream. Speak to an SpFileStream runs espeak-ng and sox at once.
    /// </summary>
    [Flags]
    public enum SpeechVoiceSpeakFlags { SVSFDefault = 0, SVSFlagsAsync = 1, SVSFPurgeBeforeSpeak = 2, SVSFIsFilename = 4, SVSFIsXML = 8, SVSFIsNotXML = 16, SVSFPersistXML = 32 }

    public enum SpeechStreamFileMode { SSFMOpenForRead = 0, SSFMOpenReadWrite = 1, SSFMCreate = 2, SSFMCreateForWrite = 3 }

    public enum SpeechAudioFormatType
    {
        SAFTDefault = -1, SAFTNoAssignedFormat = 0, SAFTText = 1, SAFTNonStandardFormat = 2, SAFTExtendedAudioFormat = 3,
        SAFT8kHz8BitMono = 4, SAFT8kHz8BitStereo, SAFT8kHz16BitMono, SAFT8kHz16BitStereo,
        SAFT11kHz8BitMono, SAFT11kHz8BitStereo, SAFT11kHz16BitMono, SAFT11kHz16BitStereo,
        SAFT12kHz8BitMono, SAFT12kHz8BitStereo, SAFT12kHz16BitMono, SAFT12kHz16BitStereo,
        SAFT16kHz8BitMono, SAFT16kHz8BitStereo, SAFT16kHz16BitMono, SAFT16kHz16BitStereo,
        SAFT22kHz8BitMono, SAFT22kHz8BitStereo, SAFT22kHz16BitMono, SAFT22kHz16BitStereo,
        SAFT24kHz8BitMono, SAFT24kHz8BitStereo, SAFT24kHz16BitMono, SAFT24kHz16BitStereo,
        SAFT32kHz8BitMono, SAFT32kHz8BitStereo, SAFT32kHz16BitMono, SAFT32kHz16BitStereo,
        SAFT44kHz8BitMono, SAFT44kHz8BitStereo, SAFT44kHz16BitMono, SAFT44kHz16BitStereo,
        SAFT48kHz8BitMono, SAFT48kHz8BitStereo, SAFT48kHz16BitMono, SAFT48kHz16BitStereo
    }

    public delegate void _ISpeechVoiceEvents_WordEventHandler(int StreamNumber, object StreamPosition, int CharacterPosition, int Length);
    public delegate void _ISpeechVoiceEvents_EndStreamEventHandler(int StreamNumber, object StreamPosition);

    public interface ISpeechBaseStream { }

    public class SpAudioFormat
    {
        public SpeechAudioFormatType Type { get; set; }
    }

    public class SpFileStream : ISpeechBaseStream
    {
        internal string strPath;

        public SpFileStream() { Format = new SpAudioFormat(); }

        public SpAudioFormat Format { get; set; }

        /// <summary>
        /// FileMode and DoEvents are not read here, and the file is always created empty, unlike
        /// SAPI, where SSFMOpenForRead opens an existing file for reading.
        /// </summary>
        public void Open(string FileName, SpeechStreamFileMode FileMode, bool DoEvents)
        {
            strPath = FileName;
            File.Create(FileName).Close();
        }

        public void Close() { strPath = null; }
    }

    public class SpFileStreamClass : SpFileStream { }

    public interface ISpeechObjectToken
    {
        string GetAttribute(string AttributeName);
    }

    /// <summary>
    /// One espeak-ng voice: Name is its voice name, Language the code that selects it.
    /// </summary>
    public class SpObjectToken : ISpeechObjectToken
    {
        internal Dictionary<string, string> dicAttributes = new Dictionary<string, string>();

        public string GetAttribute(string AttributeName)
        {
            string strValue;
            return dicAttributes.TryGetValue(AttributeName, out strValue) ? strValue : "";
        }
    }

    public class ISpeechObjectTokens : IEnumerable
    {
        private List<SpObjectToken> lstTokens;

        internal ISpeechObjectTokens(List<SpObjectToken> pTokens) { lstTokens = pTokens; }

        public int Count { get { return lstTokens.Count; } }

        public SpObjectToken Item(int Index) { return lstTokens[Index]; }

        public IEnumerator GetEnumerator() { return lstTokens.GetEnumerator(); }
    }

    public interface ISpeechVoice
    {
        /// <summary>
        /// OptionalAttributes is not read here, unlike SAPI, which uses it to order the voices it
        /// returns.
        /// </summary>
        ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes);
    }

    public class SpVoice : ISpeechVoice
    {
        private static List<SpObjectToken> lstVoices;
        private System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer();
        private Queue<int> qEnded = new Queue<int>();
        private MatchCollection colWords;
        private int iNextWord;
        private int iStream;
        private bool blnPaused;

        public event _ISpeechVoiceEvents_WordEventHandler Word;
        public event _ISpeechVoiceEvents_EndStreamEventHandler EndStream;

        public SpVoice() { objTimer.Tick += OnTick; }

        public SpObjectToken Voice { get; set; }
        public int Rate { get; set; }
        public ISpeechBaseStream AudioOutputStream { get; set; }
        public bool AllowAudioOutputFormatChangesOnNextSet { get; set; }

        /// <summary>
        /// RequiredAttributes is "Name=value;Language=value": every pair must match.
        /// </summary>
        public ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes)
        {
            if (lstVoices == null)
            {
                lstVoices = new List<SpObjectToken>();
                string[] arrLines = Run("espeak-ng", "--voices", null).Split('\n');
                for (int i = 1; i < arrLines.Length; i++)
                {
                    string[] arrCols = arrLines[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (arrCols.Length < 5) continue;
                    SpObjectToken objToken = new SpObjectToken();
                    objToken.dicAttributes["Language"] = arrCols[1];
                    objToken.dicAttributes["Gender"] = arrCols[2].EndsWith("F") ? "Female" : "Male";
                    objToken.dicAttributes["Name"] = arrCols[3].Replace('_', ' ');
                    lstVoices.Add(objToken);
                }
            }
            return new ISpeechObjectTokens(lstVoices.FindAll(delegate(SpObjectToken t)
            {
                foreach (string strPair in (RequiredAttributes ?? "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] arrPair = strPair.Split('=');
                    if (t.GetAttribute(arrPair[0].Trim()) != (arrPair.Length > 1 ? arrPair[1].Trim() : "")) return false;
                }
                return true;
            }));
        }

        /// <summary>
        /// Returns the stream number. To a file stream the speech is written before this returns;
        /// to the device it is queued, and a purge ends the stream being spoken.
        /// </summary>
        public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
        {
            if ((Flags & SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak) != 0 && colWords != null)
            {
                qEnded.Enqueue(iStream);
                colWords = null;
            }
            iStream++;
            SpFileStream objFile = AudioOutputStream as SpFileStream;
            if (objFile != null)
            {
                SpeakToFile(Text, objFile);
            }
            else if (Text != "")
            {
                colWords = Regex.Matches(Text, @"\S+");
                iNextWord = 0;
            }
            Schedule();
            return iStream;
        }

        /// <summary>
        /// Runs the message loop until the device has spoken what it was given (a file stream is
        /// written by Speak itself) or msTimeout passes (-1: no limit); true when done.
        /// </summary>
        public bool WaitUntilDone(int msTimeout)
        {
            DateTime dtEnd = msTimeout < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(msTimeout);
            while (colWords != null && !blnPaused && DateTime.Now < dtEnd)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            return colWords == null;
        }

        public void Pause() { blnPaused = true; Schedule(); }

        public void Resume() { blnPaused = false; Schedule(); }

        /// <summary>
        /// SAPI's rate -10..10 spans a third to three times the normal 175 words a minute.
        /// </summary>
        private int WordsPerMinute() { return (int)(175 * Math.Pow(3, Rate / 10.0)); }

        private void Schedule()
        {
            objTimer.Stop();
            if (qEnded.Count > 0) objTimer.Interval = 1;
            else if (colWords != null && !blnPaused) objTimer.Interval = 60000 / WordsPerMinute();
            else return;
            objTimer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            objTimer.Stop();
            if (qEnded.Count > 0)
            {
                int iEnded = qEnded.Dequeue();
                if (EndStream != null) EndStream(iEnded, 0);
            }
            else if (colWords != null && !blnPaused)
            {
                if (iNextWord < colWords.Count)
                {
                    Match objWord = colWords[iNextWord++];
                    // StreamPosition is always 0 here, unlike SAPI, which gives the position in
                    // the audio stream.
                    if (Word != null) Word(iStream, 0, objWord.Index, objWord.Length);
                }
                else
                {
                    colWords = null;
                    if (EndStream != null) EndStream(iStream, 0);
                }
            }
            Schedule();
        }

        private void SpeakToFile(string pText, SpFileStream pFile)
        {
            string strWav = Path.GetTempFileName();
            string strVoice = Voice == null ? "" : "-v " + Voice.GetAttribute("Language") + " ";
            Run("espeak-ng", strVoice + "-s " + Math.Max(80, Math.Min(450, WordsPerMinute())) + " --stdin -w \"" + strWav + "\"", pText);
            Match objFormat = Regex.Match(pFile.Format.Type.ToString(), @"SAFT(\d+)kHz(\d+)Bit(Mono|Stereo)");
            string strFormat = "";
            if (objFormat.Success)
            {
                int iKHz = int.Parse(objFormat.Groups[1].Value);
                int iRate = iKHz == 11 || iKHz == 22 || iKHz == 44 ? iKHz * 11025 / 11 : iKHz * 1000;
                strFormat = string.Format(CultureInfo.InvariantCulture, "-r {0} -b {1} -c {2} ", iRate, objFormat.Groups[2].Value, objFormat.Groups[3].Value == "Mono" ? 1 : 2);
            }
            Run("sox", "\"" + strWav + "\" " + strFormat + "-t wav \"" + pFile.strPath + "\"", null);
            File.Delete(strWav);
        }

        private static string Run(string pProgram, string pArguments, string pInput)
        {
            ProcessStartInfo objInfo = new ProcessStartInfo(pProgram, pArguments);
            objInfo.UseShellExecute = false;
            objInfo.RedirectStandardInput = pInput != null;
            objInfo.RedirectStandardOutput = true;
            using (Process objProcess = Process.Start(objInfo))
            {
                if (pInput != null)
                {
                    objProcess.StandardInput.Write(pInput);
                    objProcess.StandardInput.Close();
                }
                string strOutput = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                if (objProcess.ExitCode != 0) throw new IOException(pProgram + " failed with exit code " + objProcess.ExitCode);
                return strOutput;
            }
        }
    }

    public class SpVoiceClass : SpVoice { }
}
