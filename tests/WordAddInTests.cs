/*
 * Drives a real Word instance through interop with the add-in connected, clicks its toolbar
 * buttons and pumps messages while watching the selection to learn which word is being read. Each
 * test runs inside Ui.Run on the one STA thread. Open must come first: it resets registry
 * settings, the add-in's static flags and the recorded messages, then opens a temporary document.
 * The button and caption helpers then look everything up through objWord. PumpWords fills
 * lstSpoken, so each assertion compares the words highlighted during reading with the expected
 * list.
 */
extern alias Word;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Examples;
using Extensibility;
using Microsoft.Office.Core;
using Xunit;
using WordApp = Microsoft.Office.Interop.Word;
using Addin = Word::NewToolBar;

namespace Tests
{
    public class WordAddInTests
    {
        /// <summary>
        /// In this text "Hello " covers offsets 0 to 5, so offset 6 starts "there" and offset 18
        /// ends "world." (twelve characters later).
        /// </summary>
        private const string strText = "Hello there world.\nSecond line here.\n";
        private WordApp.Application objWord;
        private IDTExtensibility2 objAddIn;
        /// <summary>
        /// xUnit makes a new class instance for each test, so this list starts empty every time.
        /// </summary>
        private List<string> lstSpoken = new List<string>();

        /// <summary>
        /// Word opened on strText with the add-in connected, as in a fresh Word process.
        /// </summary>
        private void Open(string pText = strText)
        {
            // Options saved by an earlier test, such as the 8 kHz mono format, would otherwise
            // change the rate and channels this test measures.
            Ui.ClearSettings();
            // These static fields outlive any one Word instance in the shared test process, so
            // they are reset for each Open.
            Addin.clsPublic.HadInstantiate = true;
            Addin.Connect.glbIsPaused = false;
            OfficeHost.Messages.Clear();
            objWord = new WordApp.Application();
            object objFile = Ui.TextFile(pText);
            objWord.Documents.Open(ref objFile);
            // The returned add-in is kept for Disconnect and for the Ui.Hooked check.
            objAddIn = OfficeHost.Connect(objWord, "NewToolBarForWord.Connect");
        }

        /// <summary>
        /// Buttons are found by their Tag, because the caption changes with the language and with
        /// the reading state.
        /// </summary>
        private CommandBarButton Button(string pTag) { return OfficeHost.Button(objWord.CommandBars, "昕辰科技", pTag); }

        /// <summary>
        /// The Read button shows a pause caption, in either language, only while reading is under
        /// way.
        /// </summary>
        private bool Reading() { return Button("Read").Caption == "Pause" || Button("Read").Caption == "暂停"; }

        /// <summary>
        /// Runs the message loop, noting each highlighted word, until pDone holds.
        /// </summary>
        private bool PumpWords(int pMilliseconds, Func<bool> pDone)
        {
            string strLast = "";
            return OfficeHost.Pump(pMilliseconds, delegate
            {
                string strNow = objWord.Selection.Text;
                // The add-in highlights one word at a time. The change check records each word
                // once across many pumps, and the whitespace check drops a multi-word selection
                // such as a restored range.
                if (Reading() && strNow != strLast && !strNow.Any(char.IsWhiteSpace)) lstSpoken.Add(strNow);
                strLast = strNow;
                return pDone();
            });
        }

        [Fact]
        public void Connect_BuildsTheToolbarWithItsFourButtons()
        {
            Ui.Run(delegate
            {
                Open();
                CommandBar objBar = objWord.CommandBars["昕辰科技"];
                Assert.Equal(new[] { "Read", "Stop", "Save", "Option" }, objBar.Controls.Cast<CommandBarButton>().Select(b => b.Tag));
                // When glbLangVersion is 0 the Chinese caption is expected; any other value gives
                // "Read".
                Assert.Equal(Addin.clsPublic.glbLangVersion == 0 ? "朗读" : "Read", Button("Read").Caption);
                Assert.NotNull(Button("Save").Picture);
            });
        }

        [Fact]
        public void Read_WithNothingSelected_ReadsFromTheCursorWordByWordThenPutsTheCursorBack()
        {
            Ui.Run(delegate
            {
                Open();
                // A collapsed cursor at 6 sits before "there", so "Hello" is never read.
                objWord.Selection.SetRange(6, 6);
                Button("Read").Execute();
                Assert.True(Reading());
                Assert.True(PumpWords(10000, () => !Reading()));
                Assert.Equal(new[] { "there", "world.", "Second", "line", "here." }, lstSpoken);
                // The extra pump gives the add-in time to put the cursor back at 6 after reading
                // ends.
                OfficeHost.Pump(200);
                Assert.Equal(6, objWord.Selection.Start);
                Assert.Equal(6, objWord.Selection.End);
            });
        }

        [Fact]
        public void Read_WithASelection_ReadsOnlyItAndReselectsIt()
        {
            Ui.Run(delegate
            {
                Open();
                // The range 6 to 18 is exactly "there world.".
                objWord.Selection.SetRange(6, 18);
                Button("Read").Execute();
                Assert.True(PumpWords(10000, () => !Reading()));
                OfficeHost.Pump(200);
                Assert.Equal(new[] { "there", "world." }, lstSpoken);
                Assert.Equal("there world.", objWord.Selection.Text);
            });
        }

        [Fact]
        public void Read_WithTheCursorAtTheEnd_ReadsTheWholeDocument()
        {
            Ui.Run(delegate
            {
                Open("One two.\n");
                // Offset 8 is the end of "One two.". From there nothing follows, and the whole
                // document is read from its start.
                objWord.Selection.SetRange(8, 8);
                Button("Read").Execute();
                Assert.True(PumpWords(10000, () => !Reading()));
                Assert.Equal(new[] { "One", "two." }, lstSpoken);
            });
        }

        [Fact]
        public void Read_WhileReading_PausesAndTheNextReadResumesAtTheWordAfterTheStop()
        {
            Ui.Run(delegate
            {
                Open();
                Button("Read").Execute();
                Assert.True(PumpWords(10000, () => lstSpoken.Count == 2));
                // A Read click while reading pauses at once, so Reading is false before any
                // pumping.
                Button("Read").Execute();
                Assert.False(Reading());
                // A full second of pumping with no new words shows that the pause holds.
                OfficeHost.Pump(1000);
                Assert.Equal(new[] { "Hello", "there" }, lstSpoken);
                Button("Read").Execute();
                Assert.True(PumpWords(10000, () => !Reading()));
                // Resuming continues at "world.", the word after the last one spoken, without
                // repeating "there".
                Assert.Equal(new[] { "Hello", "there", "world.", "Second", "line", "here." }, lstSpoken);
                OfficeHost.Pump(200);
                // The cursor opened at 0 and returns there once the resumed reading finishes.
                Assert.Equal(0, objWord.Selection.End);
            });
        }

        [Fact]
        public void Stop_EndsReadingAndRestoresTheSelection()
        {
            Ui.Run(delegate
            {
                Open();
                objWord.Selection.SetRange(0, 18);
                Button("Read").Execute();
                Assert.True(PumpWords(10000, () => lstSpoken.Count == 1));
                // Stop comes after only "Hello"; the full 0 to 18 selection must come back
                // afterwards.
                Button("Stop").Execute();
                OfficeHost.Pump(1000);
                Assert.False(Reading());
                Assert.Equal(new[] { "Hello" }, lstSpoken);
                Assert.Equal("Hello there world.", objWord.Selection.Text);
            });
        }

        [Fact]
        public void Save_WritesTheSpokenTextAsWavAndMp3_AndACancelledDialogShowsNothing()
        {
            Ui.Run(delegate
            {
                // A fresh directory lets the final file count include only this test's outputs.
                string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(strDir);
                int iRate, iChannels;
                Open("Short.\n");
                OfficeHost.SaveAnswers.Enqueue(Path.Combine(strDir, "short.wav"));
                Button("Save").Execute();
                OfficeHost.Pump(500);
                double dblShort = Ui.WavSeconds(Path.Combine(strDir, "short.wav"), out iRate, out iChannels);
                Assert.Equal(new[] { "File Saved Successfully!" }, OfficeHost.Messages);
                // With settings cleared, the default output is 16000 Hz stereo.
                Assert.Equal(16000, iRate);
                Assert.Equal(2, iChannels);

                // Reopening clears Messages, so the next count covers only these three saves.
                Open(strText);
                OfficeHost.SaveAnswers.Enqueue(Path.Combine(strDir, "wave.wav"));
                Button("Save").Execute();
                OfficeHost.SaveAnswers.Enqueue(Path.Combine(strDir, "long.mp3"));
                Button("Save").Execute();
                // An empty answer acts as a cancelled dialog: no message and no file.
                OfficeHost.SaveAnswers.Enqueue("");
                Button("Save").Execute();
                OfficeHost.Pump(500);
                Assert.Equal(new[] { "File Saved Successfully!", "File Saved Successfully!" }, OfficeHost.Messages);
                Assert.True(Ui.WavSeconds(Path.Combine(strDir, "wave.wav"), out iRate, out iChannels) > dblShort * 1.5);
                byte[] arrMp3 = File.ReadAllBytes(Path.Combine(strDir, "long.mp3"));
                Assert.Equal(0xFF, arrMp3[0]);
                Assert.True(arrMp3.Length > 20000);
                // Saving to .mp3 leaves no .wav beside it, so the directory holds only short.wav,
                // wave.wav and long.mp3.
                Assert.False(File.Exists(Path.Combine(strDir, "long.wav")));
                Assert.Equal(3, Directory.GetFiles(strDir).Length);
                Assert.True(Button("Save").Enabled);
            });
        }

        [Fact]
        public void Option_OpensTheOptionsWindow_WhoseChoicesTheNextSaveUses()
        {
            Ui.Run(delegate
            {
                string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(strDir);
                Open();
                double[] arrSeconds = new double[2];
                // The same text saved at trackbar values 3 and -3 must give audio of clearly
                // different length, the second over 1.5 times the first.
                int[] arrRates = { 3, -3 };
                for (int i = 0; i < 2; i++)
                {
                    // ChooseOptions returns true only once the options window has closed after OK;
                    // the 8 kHz 16-bit mono format is what gives 8000 Hz and 1 channel below.
                    Assert.True(Ui.ChooseOptions(Button("Option"), "English (America)", arrRates[i], "SAFT8kHz16BitMono"));
                    int iRate, iChannels;
                    arrSeconds[i] = Ui.SaveWav(Button("Save"), Path.Combine(strDir, i + ".wav"), out iRate, out iChannels);
                    Assert.Equal(8000, iRate);
                    Assert.Equal(1, iChannels);
                }
                Assert.True(arrSeconds[1] > arrSeconds[0] * 1.5);
            });
        }

        [Fact]
        public void Disconnect_DeletesTheToolbarAndQuitsWord_WhetherOrNotItRead_AndUnhooksTheSpeaker()
        {
            Ui.Run(delegate
            {
                Open();
                // Disconnecting without any reading must still delete the toolbar and close the
                // document.
                OfficeHost.Disconnect(objAddIn);
                Assert.Null(objWord.CommandBars["昕辰科技"]);
                Assert.Null(objWord.ActiveDocument);

                Open();
                Button("Read").Execute();
                Assert.True(PumpWords(10000, () => lstSpoken.Count == 1));
                Button("Stop").Execute();
                OfficeHost.Pump(300);
                // After reading and Stop, the shared speaker still holds the add-in's ReadEnded
                // handler. Ui.Hooked finds it by reflection, and Disconnect must remove it.
                Assert.True(Ui.Hooked(Addin.clsSpeaker.GetInstance(), objAddIn));
                OfficeHost.Disconnect(objAddIn);
                Assert.False(Ui.Hooked(Addin.clsSpeaker.GetInstance(), objAddIn));
                Assert.Null(objWord.ActiveDocument);
            });
        }
    }
}
