/*
 * Tests the speech engine, the speed-step tables and the settings reader directly, without opening
 * Word. The file test runs on the shared STA thread through Ui.Run. It speaks into a temporary
 * WAV, checks the WAV header with Ui.WavSeconds, then encodes that WAV to MP3. The other two tests
 * are plain lookups: speed-step arrays converted element by element, and key reads from an
 * INI-style text file written to a temporary path.
 */
extern alias Word;
using System;
using System.IO;
using Xunit;
using Addin = Word::NewToolBar;
using Engine = Word::SpeechAudio.TtsEngine;

namespace Tests
{
    public class SpeechRulesTests
    {
        [Fact]
        public void TtsEngine_SpeaksToAFileInTheCallersFormat_AndEncodesItAsMp3()
        {
            Ui.Run(delegate
            {
                string strWav = Path.GetTempFileName() + ".wav";
                string strMp3 = Path.ChangeExtension(strWav, ".mp3");
                Engine objEngine = Engine.GetInstance();
                objEngine.AudioFormatName = "saft22khz16bitmono";
                objEngine.SpeakToFile(strWav, "A file of speech.", 0);
                int iRate, iChannels;
                Assert.True(Ui.WavSeconds(strWav, out iRate, out iChannels) > 0.5);
                Assert.Equal(22050, iRate);
                Assert.Equal(1, iChannels);
                // After SpeakToFile the engine's static Instance is expected to be null, so the
                // encode step calls GetInstance again instead of reusing objEngine.
                Assert.Null(Engine.Instance);

                Engine.GetInstance().EncodeFile(strWav, strMp3, true);
                byte[] arrMp3 = File.ReadAllBytes(strMp3);
                // An MP3 frame begins with a sync byte of 0xFF.
                Assert.Equal(0xFF, arrMp3[0]);
                Assert.True(arrMp3.Length > 5000);
            });
        }

        [Fact]
        public void SpeedSteps_MapToEngineRates()
        {
            int[] arrSteps = { 3, 2, 1, 0, -1, -2, -3, 4, -4, 9 };
            // Index by index, step 3 gives 2 here and 3 from MapRateStep, and step -3 gives -5
            // here and -6 there. Steps outside -3..3 give 0 here, but MapRateStep still maps 4 to
            // 4 and -4 to -8, and gives 0 only for 9.
            Assert.Equal(new[] { 2, 1, 0, -2, -3, -4, -5, 0, 0, 0 }, Array.ConvertAll(arrSteps, Addin.clsCommon.GetRealSpeed));
            Assert.Equal(new[] { 3, 2, 1, 0, -2, -4, -6, 4, -8, 0 }, Array.ConvertAll(arrSteps, Engine.MapRateStep));
        }

        [Fact]
        public void SettingsLookup_FindsTheKeyInItsSection_AndGivesEmptyWhenFileSectionOrKeyIsMissing()
        {
            // The section name and the key are matched regardless of case ("audio" finds [Audio],
            // "Format" finds " format "). The spaces around the value are trimmed, the comment
            // line is skipped, and Format under [Other] is ignored.
            string strIni = Ui.TextFile("[Other]\nFormat=wrong\n[Audio]\n; comment\n format = SAFT8kHz8BitMono \n");
            Assert.Equal("SAFT8kHz8BitMono", Word::SettingsReader.SettingsLookup.ReadValue("audio", "Format", strIni));
            Assert.Equal("", Word::SettingsReader.SettingsLookup.ReadValue("Audio", "Format", strIni + ".missing"));
            Assert.Equal("", Word::SettingsReader.SettingsLookup.ReadValue("Video", "Format", strIni));
            Assert.Equal("", Word::SettingsReader.SettingsLookup.ReadValue("Audio", "Rate", strIni));
        }
    }
}
