/*
 * Turns text into speech with the SAPI SpVoice COM object and writes it to a sound file,
 * optionally re-encoding a wave file to MP3 through the NCTAUDIOFILE2 library. A single shared
 * engine comes from GetInstance(); SelectVoice picks the voice, and SpeakToFile or SpeakToTempFile
 * then renders text into a new SpFileStream whose format comes from AudioFormatName, which the
 * constructor reads from settings. Both speak methods release the voice COM object and clear
 * Instance, so each engine speaks once and the next GetInstance() call builds a fresh one.
 * SpeakToTempFile then hands its wave output to EncodeToMp3, which copies the samples chunk by
 * chunk into an MP3 file.
 */
using System;
using System.Collections.Generic;
using NCTAUDIOFILE2Lib;
using SpeechLib;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SpeechAudio
{
    class TtsEngine
    {
        /// <summary>
        /// Replaced with a new stream at the start of each speak call and set to null once that
        /// stream is closed.
        /// </summary>
        public SpFileStream AudioStream;

        /// <summary>
        /// Released with Marshal.ReleaseComObject by both speak methods, after which this engine
        /// cannot speak again.
        /// </summary>
        private SpVoice _voice;

        /// <summary>
        /// Refilled by SelectVoice with one attribute value per installed voice, so a list position
        /// matches the index in GetVoices("", "").
        /// </summary>
        public ComboBox VoiceList;

        /// <summary>
        /// Cleared by the speak methods so that GetInstance() creates a new engine the next time it
        /// is called.
        /// </summary>
        public static TtsEngine Instance = null;

        /// <summary>
        /// Static and built lazily on the first SelectVoice call, so it is shared by every engine
        /// and outlives the resets of Instance.
        /// </summary>
        private static Dictionary<string, int> _voiceIndexes;

        /// <summary>
        /// SVSFPersistXML keeps XML state changes in effect after a Speak call; without the async
        /// flag, Speak blocks until rendering ends.
        /// </summary>
        private SpeechVoiceSpeakFlags _speakFlags = SpeechVoiceSpeakFlags.SVSFPersistXML;

        /// <summary>
        /// SSFMCreateForWrite creates the output file, or overwrites one that already exists.
        /// </summary>
        private SpeechStreamFileMode _spStreamFileMode = SpeechStreamFileMode.SSFMCreateForWrite;

        public int Progress = 0;
        public String AudioFormatName;

        /// <summary>
        /// Set back to S_READY only when SpeakToFile completes without an exception.
        /// </summary>
        public NewToolBar.SpeakState State = NewToolBar.SpeakState.S_READY;

        private TtsEngine()
        {
            _voice = null;
            AudioStream = new SpFileStreamClass();
            VoiceList = new ComboBox();
            _voice = new SpVoice();
            // Which settings source is read depends on whether a particular file exists under the
            // startup folder.
            if (File.Exists(Application.StartupPath + StringResources.Strings.HJwc7ix3Q(1110)))
            {
                AudioFormatName = SettingsReader.SettingsLookup.ReadValue(StringResources.Strings.HJwc7ix3Q(1144), StringResources.Strings.HJwc7ix3Q(1168), Application.StartupPath + StringResources.Strings.HJwc7ix3Q(1180));
            }
            else
            {
                AudioFormatName = SettingsReader.SettingsLookup.ReadValue(StringResources.Strings.HJwc7ix3Q(1214), StringResources.Strings.HJwc7ix3Q(1238), Application.StartupPath + StringResources.Strings.HJwc7ix3Q(1250));
            }
            // An empty setting falls back to a fixed default format name, so Enum.Parse in the
            // speak methods gets a value.
            if (AudioFormatName == "")
            {
                AudioFormatName = StringResources.Strings.HJwc7ix3Q(1290);
            }
        }
        /// <summary>
        /// Any exception in this method is swallowed by the outer catch, leaving the current voice
        /// unchanged.
        /// </summary>
        public void SelectVoice(string voiceName)
        {
            try
            {
                // When this option is set, the first voice that matches one fixed token query is
                // used, and voiceName is ignored.
                if (FlagHolder.Options.UseFixedVoiceQuery)
                {
                    this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1334), "").Item(0);
                }
                else
                {
                    if (_voiceIndexes == null)
                    {
                        // The capacity of 22 matches the 22 names added below, each mapped to the
                        // case of the same number in the switch.
                        Dictionary<string, int> indexes = new Dictionary<string, int>(22);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1374), 0);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1386), 1);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1398), 2);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1410), 3);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1422), 4);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1434), 5);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1450), 6);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1468), 7);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1490), 8);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1508), 9);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1524), 10);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1546), 11);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1566), 12);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1588), 13);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1608), 14);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1626), 15);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1640), 16);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1660), 17);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1676), 18);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1692), 19);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1712), 20);
                        indexes.Add(StringResources.Strings.HJwc7ix3Q(1726), 21);
                        _voiceIndexes = indexes;
                    }
                    int voiceIndex;
                    // A known name picks a fixed voice query, and the first matching voice is
                    // used; if no voice matches, Item(0) throws and the outer catch keeps the old
                    // voice.
                    if (voiceName != null && _voiceIndexes.TryGetValue(voiceName, out voiceIndex))
                    {
                        switch (voiceIndex)
                        {
                            case 0:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1750), "").Item(0);

                                break;
                            case 1:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1772), "").Item(0);

                                break;
                            case 2:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1794), "").Item(0);

                                break;
                            case 3:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1816), "").Item(0);

                                break;
                            case 4:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1838), "").Item(0);

                                break;
                            case 5:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1860), "").Item(0);

                                break;
                            case 6:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1886), "").Item(0);

                                break;
                            case 7:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1914), "").Item(0);

                                break;
                            case 8:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1946), "").Item(0);

                                break;
                            case 9:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(1974), "").Item(0);

                                break;
                            case 10:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2000), "").Item(0);

                                break;
                            case 11:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2032), "").Item(0);

                                break;
                            case 12:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2062), "").Item(0);

                                break;
                            case 13:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2094), "").Item(0);

                                break;
                            case 14:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2124), "").Item(0);

                                break;
                            case 15:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2152), "").Item(0);

                                break;
                            case 16:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2176), "").Item(0);

                                break;
                            case 17:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2206), "").Item(0);

                                break;
                            case 18:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2232), "").Item(0);

                                break;
                            case 19:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2258), "").Item(0);

                                break;
                            case 20:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2288), "").Item(0);

                                break;
                            case 21:
                                this._voice.Voice = this._voice.GetVoices(StringResources.Strings.HJwc7ix3Q(2312), "").Item(0);

                                break;
                        }
                    }
                    else
                    {
                        // For an unmapped name, the list is rebuilt from all installed voices so
                        // that IndexOf gives the position of the name in the voice collection.
                        this.VoiceList.Items.Clear();
                        for (int index = 0; index < this._voice.GetVoices("", "").Count; index++)
                        {
                            this.VoiceList.Items.Add(this._voice.GetVoices("", "").Item(index).GetAttribute(StringResources.Strings.HJwc7ix3Q(2346)));
                        }
                        // A blank or whitespace name refills the list but leaves the voice
                        // unchanged.
                        if ((voiceName.Trim() != ""))
                        {
                            try
                            {
                                // IndexOf returns -1 for a name not in the list, so Item throws
                                // and the catch below selects the first installed voice instead.
                                this._voice.Voice = this._voice.GetVoices("", "").Item(this.VoiceList.Items.IndexOf(voiceName));
                            }
                            catch (Exception excep)
                            {
                                this._voice.Voice = this._voice.GetVoices("", "").Item(0);
                                Console.WriteLine(excep.ToString());
                            }

                        }
                    }

                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Creates the engine on the first call or after a speak method has cleared Instance;
        /// otherwise returns the same object.
        /// </summary>
        public static TtsEngine GetInstance()
        {
            if (Instance == null)
            {
                Instance = new TtsEngine();
            }
            return Instance;
        }
        /// <summary>
        /// Builds a string of fixed resource text with content and the two numbers in between, for
        /// example content, then firstValue, then secondValue, each enclosed by its own pair of
        /// strings.
        /// </summary>
        public String FormatTag(String content, int firstValue, int secondValue)
        {
            String text = StringResources.Strings.HJwc7ix3Q(2358) + content + StringResources.Strings.HJwc7ix3Q(2414);
            text += StringResources.Strings.HJwc7ix3Q(2422) + firstValue.ToString() + StringResources.Strings.HJwc7ix3Q(2454);
            text += StringResources.Strings.HJwc7ix3Q(2462) + secondValue.ToString() + StringResources.Strings.HJwc7ix3Q(2496);

            return text;
        }
        /// <summary>
        /// Unlike SpeakToFile, this has no try/catch, so a failure while speaking reaches the
        /// caller, and State is not changed.
        /// </summary>
        public void SpeakToTempFile(string targetPath, string text, int option)
        {
            this.AudioStream = new SpFileStreamClass();
            System.Threading.Thread.Sleep(300);
            // Parsed case-insensitively, so the setting may use any letter case; a name that is
            // not a SpeechAudioFormatType member throws ArgumentException.
            this.AudioStream.Format.Type = (SpeechAudioFormatType)Enum.Parse(typeof(SpeechAudioFormatType), this.AudioFormatName, true);
            // The intermediate wave file always goes to the same path under the roaming
            // application data folder, so each call overwrites the one before.
            string tempWavePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringResources.Strings.HJwc7ix3Q(2504);
            this.AudioStream.Open(tempWavePath, this._spStreamFileMode, false);
            System.Threading.Thread.Sleep(300);
            // Lets the UI thread process pending window messages while this method blocks.
            Application.DoEvents();
            this._voice.AudioOutputStream = this.AudioStream;
            this._voice.Speak(text, this._speakFlags);
            System.Threading.Thread.Sleep(300);
            Application.DoEvents();
            // A timeout of -1 waits with no limit until the voice has finished writing to the
            // stream.
            this._voice.WaitUntilDone(-1);
            // The stream must be closed before the wave file is read back by EncodeToMp3.
            this.AudioStream.Close();
            Application.DoEvents();
            this.AudioStream = null;
            // Instance is cleared before the voice is released; the encoding below does not use
            // the voice.
            TtsEngine.Instance = null;
            Marshal.ReleaseComObject(this._voice);
            EncodeToMp3(tempWavePath, targetPath, true, 20);
        }
        /// <summary>
        /// Encodes with no extra value passed (0), unlike the 20 that SpeakToTempFile passes.
        /// </summary>
        public void EncodeFile(string sourcePath, string targetPath, bool flag)
        {
            EncodeToMp3(sourcePath, targetPath, flag, 0);
        }
        /// <summary>
        /// Errors are written to the console and not thrown, so a caller cannot tell whether the
        /// MP3 was written.
        /// </summary>
        public void EncodeToMp3(string sourcePath, string targetPath, bool flag, int fps)
        {
            // A negative value is clamped to 0.
            if (fps < 0) { fps = 0; }
            try
            {
                int chunkSize;
                int samplesRead = 0;
                bool reading = true;

                AudioFile2 mp3File = new AudioFile2Class();
                AudioFile2 waveFile = new AudioFile2Class();

                mp3File.Register(StringResources.Strings.HJwc7ix3Q(2532), StringResources.Strings.HJwc7ix3Q(2552));
                waveFile.Register(StringResources.Strings.HJwc7ix3Q(2580), StringResources.Strings.HJwc7ix3Q(2600));

                waveFile.OpenFile(sourcePath, FormatTypeConstants.FORMAT_UNKNOWN, FlagOpen.FILE_READ);
                // The output format is set to 44100 Hz, 160 bitrate, stereo before the file is
                // created; the input array layout is then taken from the wave file.
                mp3File.SetFormatMP3(FrequencyConstants.FREQ_44100, BitrateConstants.BITRATE_160, ChannelsConstants.MODE_STEREO);

                mp3File.CreateFile(targetPath, FormatTypeConstants.FORMAT_MP3);
                mp3File.SetFormatArray(waveFile.ArrayFrequency, waveFile.ArrayChannels);

                // Each read asks for ArrayFrequency units; with 44100 this is 44100 per read,
                // whatever the file length.
                chunkSize = (int)waveFile.ArrayFrequency;

                while (reading)
                {
                    Array pData = waveFile.ReadFile(chunkSize);

                    // This converts the array length to frames per channel. For example, 88200
                    // interleaved stereo values give 88200 / 2 = 44100. A read that returns
                    // less than one frame ends the loop, which is how end of file is detected.
                    long granules = pData.Length / (int)waveFile.nChannels;

                    if (granules < 1)
                    {
                        reading = false;
                    }
                    else
                    {
                        Application.DoEvents();
                        mp3File.WriteFile(ref pData);
                        samplesRead += (int)granules;

                        // Keeps the running count from passing the sample total that the wave file
                        // reports.
                        if (samplesRead > waveFile.nSamples) { samplesRead = waveFile.nSamples; }

                        Application.DoEvents();

                        Application.DoEvents();
                    }
                }

                // The MP3 file is closed first, then the source wave file.
                mp3File.CloseFile();
                waveFile.CloseFile();


            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
            }
        }
        /// <summary>
        /// Same teardown as SpeakToTempFile: after this runs, the voice COM object is released and
        /// Instance is null, so the next caller of GetInstance() gets a new engine. Any exception
        /// is swallowed, and then State is not reset to S_READY.
        /// </summary>
        public void SpeakToFile(string filePath, string text, int option)
        {
            try
            {
                this.AudioStream = new SpFileStreamClass();
                Application.DoEvents();
                System.Threading.Thread.Sleep(150);
                this.AudioStream.Format.Type = (SpeechAudioFormatType)Enum.Parse(typeof(SpeechAudioFormatType), this.AudioFormatName, true);
                this.AudioStream.Open(filePath, this._spStreamFileMode, false);
                // False keeps the format already set on the stream instead of letting the voice
                // change it when the stream is assigned below.
                this._voice.AllowAudioOutputFormatChangesOnNextSet = false;
                Application.DoEvents();
                this._voice.AudioOutputStream = this.AudioStream;
                this._voice.Speak(text, this._speakFlags);
                Application.DoEvents();
                this._voice.WaitUntilDone(-1);
                this.AudioStream.Close();
                this.AudioStream = null;
                System.Threading.Thread.Sleep(150);
                Application.DoEvents();
                Application.DoEvents();
                System.Threading.Thread.Sleep(150);
                // State is reset only on this success path; the exception path skips it.
                this.State = NewToolBar.SpeakState.S_READY;
                TtsEngine.Instance = null;
                Marshal.ReleaseComObject(this._voice);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Negative steps are doubled (-3 gives -6), 0 to 4 are returned unchanged, and any other
        /// value, such as 5 or -5, gives 0.
        /// </summary>
        public static int MapRateStep(int step)
        {
            switch (step)
            {
                case -1:
                    return -2;
                case -2:
                    return -4;
                case -3:
                    return -6;
                case -4:
                    return -8;
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 4;
                default:
                    return 0;
            }
        }
    }
}
