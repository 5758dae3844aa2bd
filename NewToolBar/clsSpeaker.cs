using System;
using System.IO;
using SpeechLib;

namespace NewToolBar
{
    /// <summary>
    /// The one speaker the add-in's buttons share. It reads text aloud, pausing, resuming and
    /// stopping, and saves text as audio. Word events and the end of a stream arrive through the
    /// message loop of the thread that created the speaker.
    /// </summary>
    public class clsSpeaker
    {
        public delegate void HighLightSpokenWord(int pPos, int pLength);
        public delegate void ReadEnded();

        /// <summary>
        /// pPos is the word's place in the text read plus Connect.glbPosition, where that text
        /// begins in the document.
        /// </summary>
        public event HighLightSpokenWord EventHighLightSpokenWord;
        public event ReadEnded EventReadEnded;

        public SpeakState eState = SpeakState.S_READY;

        private static clsSpeaker cInstance = null;
        private SpVoice objVoice = null;
        private int iStream = 0;

        private clsSpeaker()
        {
            objVoice = new SpVoiceClass();
            objVoice.Word += new _ISpeechVoiceEvents_WordEventHandler(objVoice_Word);
            objVoice.EndStream += new _ISpeechVoiceEvents_EndStreamEventHandler(objVoice_EndStream);
        }

        public static clsSpeaker GetInstance()
        {
            if (cInstance == null)
            {
                cInstance = new clsSpeaker();
            }
            return cInstance;
        }

        public void Read(string pText)
        {
            objVoice.AudioOutputStream = null;
            eState = SpeakState.S_READING;
            iStream = objVoice.Speak(pText, SpeechVoiceSpeakFlags.SVSFlagsAsync | SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
        }

        public void Pause()
        {
            objVoice.Pause();
            eState = SpeakState.S_PAUSE;
        }

        public void Resume()
        {
            objVoice.Resume();
            eState = SpeakState.S_READING;
        }

        /// <summary>
        /// Purging ends the stream being spoken; its ReadEnded follows through the message loop.
        /// </summary>
        public void Stop()
        {
            if (eState == SpeakState.S_PAUSE)
            {
                objVoice.Resume();
            }
            objVoice.Speak("", SpeechVoiceSpeakFlags.SVSFlagsAsync | SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
            eState = SpeakState.S_READY;
        }

        /// <summary>
        /// A name that no installed voice has leaves the voice unchanged.
        /// </summary>
        public void SetVoice(string pVoiceName)
        {
            foreach (SpObjectToken objToken in objVoice.GetVoices("", ""))
            {
                if (objToken.GetAttribute("Name") == pVoiceName)
                {
                    objVoice.Voice = objToken;
                    return;
                }
            }
        }

        public void SetRate(int pRate)
        {
            objVoice.Rate = pRate;
        }

        public SpeechAudioFormatType GetAudioFormatType(string pFormatName)
        {
            return (SpeechAudioFormatType)Enum.Parse(typeof(SpeechAudioFormatType), pFormatName, true);
        }

        public bool SaveToWav(string pPath, string pText, SpeechAudioFormatType pFormat)
        {
            SpFileStream objStream = new SpFileStreamClass();
            try
            {
                objStream.Format.Type = pFormat;
                objStream.Open(pPath, SpeechStreamFileMode.SSFMCreateForWrite, false);
                objVoice.AudioOutputStream = objStream;
                objVoice.Speak(pText, SpeechVoiceSpeakFlags.SVSFDefault);
                objVoice.WaitUntilDone(-1);
                return new FileInfo(pPath).Length > 0;
            }
            catch
            {
                return false;
            }
            finally
            {
                objStream.Close();
                objVoice.AudioOutputStream = null;
            }
        }

        /// <summary>
        /// The speech engine's encoder reports no errors, so success is an MP3 file with content.
        /// </summary>
        public bool WavToMp3(string pWavPath, string pMp3Path)
        {
            try
            {
                SpeechAudio.TtsEngine.GetInstance().EncodeFile(pWavPath, pMp3Path, true);
                return File.Exists(pMp3Path) && new FileInfo(pMp3Path).Length > 0;
            }
            catch
            {
                return false;
            }
        }

        private void objVoice_Word(int StreamNumber, object StreamPosition, int CharacterPosition, int Length)
        {
            if (EventHighLightSpokenWord != null)
            {
                EventHighLightSpokenWord(Connect.glbPosition + CharacterPosition, Length);
            }
        }

        /// <summary>
        /// Only the end of the text last read counts: a stream that a new Read purged ends unheard.
        /// </summary>
        private void objVoice_EndStream(int StreamNumber, object StreamPosition)
        {
            if (StreamNumber != iStream)
            {
                return;
            }
            eState = SpeakState.S_READY;
            if (EventReadEnded != null)
            {
                EventReadEnded();
            }
        }
    }
}
