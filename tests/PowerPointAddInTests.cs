/*
 * Drives the PowerPoint toolbar add-in against a simulated PowerPoint opened on the slide text in
 * strSlides. Open resets saved settings and static flags, opens that presentation and connects the
 * add-in by its ProgID. ReadNow presses Read, waits until the caption leaves Pause and returns
 * Connect.strReadText, so each test can compare exactly what the add-in chose to read for a given
 * selection. Save, Stop, Option and Shutdown are checked through messages, speaker state, written
 * files and the slide's media shapes and animation effects.
 */
extern alias PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Examples;
using Extensibility;
using Microsoft.Office.Core;
using Xunit;
using PP = Microsoft.Office.Interop.PowerPoint;
using Addin = PowerPoint::NewToolBar;

namespace Tests
{
    public class PowerPointAddInTests
    {
        /// <summary>
        /// As the tests index them, slide 1's shapes are 1 the title "Report", 2 the text box, 3 a
        /// table with rows A|B and C|D, 4 an empty title and 5 a picture. Slide 2 has only the
        /// title "Thanks".
        /// </summary>
        private const string strSlides = "slide\ntitle: Report\ntextbox: Sales grew.\ntable: A | B ; C | D\ntitle:\npicture:\nslide\ntitle: Thanks\n";
        private PP.Application objPowerPoint;
        private IDTExtensibility2 objAddIn;

        /// <summary>
        /// PowerPoint opened on strSlides, slide 1 selected, the add-in connected, as in a fresh
        /// PowerPoint process.
        /// </summary>
        private void Open()
        {
            // These values are static and would otherwise carry over from an earlier test; the
            // Shutdown test reconnects and needs the same clean start.
            Ui.ClearSettings();
            Addin.clsPublic.HadInstantiate = true;
            Addin.Connect.glbIsPaused = false;
            OfficeHost.Messages.Clear();
            objPowerPoint = new PP.Application();
            objPowerPoint.Presentations.Open(Ui.TextFile(strSlides));
            objAddIn = OfficeHost.Connect(objPowerPoint, "NewToolBarForPowerPoint.Connect");
        }

        private PP.Slide Slide(int pIndex) { return objPowerPoint.ActivePresentation.Slides[pIndex]; }

        private CommandBarButton Button(string pTag) { return OfficeHost.Button(objPowerPoint.CommandBars, "valmeno", pTag); }

        private bool Reading() { return Button("Read").Caption == "Pause" || Button("Read").Caption == "暂停"; }

        private string ReadNow()
        {
            Button("Read").Execute();
            Assert.True(Reading());
            Assert.True(OfficeHost.Pump(10000, () => !Reading()));
            // strReadText holds the text the add-in last chose to read.
            return Addin.Connect.strReadText;
        }

        [Fact]
        public void Connect_BuildsTheToolbarWithItsFourButtons()
        {
            Ui.Run(delegate
            {
                Open();
                Assert.Equal(new[] { "Read", "Stop", "Save", "Option" }, objPowerPoint.CommandBars["valmeno"].Controls.Cast<CommandBarButton>().Select(b => b.Tag));
            });
        }

        [Fact]
        public void Read_TheSelectedText()
        {
            Ui.Run(delegate
            {
                Open();
                // Characters is 1-based: 1 through 5 of "Sales grew." is "Sales".
                Slide(1).Shapes[2].TextFrame.TextRange.Characters(1, 5).Select();
                Assert.Equal("Sales", ReadNow());
            });
        }

        [Fact]
        public void Read_SelectedShapes_TablesCellByCell_TextBoxes_AndNothingFromShapesWithoutText()
        {
            Ui.Run(delegate
            {
                Open();
                Slide(1).Shapes[3].Select();
                Slide(1).Shapes[2].Select(MsoTriState.msoFalse);
                Slide(1).Shapes[4].Select(MsoTriState.msoFalse);
                Slide(1).Shapes[5].Select(MsoTriState.msoFalse);
                // Shapes are read in selection order, table first. Each cell and each shape ends
                // with ".\r\n", and the table adds one more after its cells. The text box's own
                // full stop gives "grew..", and the shapes without text add only the separator.
                Assert.Equal("A.\r\nB.\r\nC.\r\nD.\r\n.\r\nSales grew..\r\n.\r\n.\r\n", ReadNow());
            });
        }

        [Fact]
        public void Read_WithNoTextOrShapeSelected_ReadsTheFirstSelectedSlide_AndWithNoSlideSaysSo()
        {
            Ui.Run(delegate
            {
                Open();
                Slide(2).Select();
                Assert.Equal("Thanks.\r\n", ReadNow());
                objPowerPoint.ActiveWindow.Selection.Unselect();
                // With nothing selected, the message itself is read aloud, since ReadNow still
                // sees the caption turn to Pause.
                Assert.Equal("No slide is selected", ReadNow());
            });
        }

        [Fact]
        public void Read_WhileReading_PausesAndReadAgainResumes()
        {
            Ui.Run(delegate
            {
                Open();
                List<int> lstPlaces = new List<int>();
                Addin.clsSpeaker.HighLightSpokenWord fnHeard = (p, l) => lstPlaces.Add(p);
                // The speaker is shared across tests, so the handler is removed in finally.
                Addin.clsSpeaker.GetInstance().EventHighLightSpokenWord += fnHeard;
                try
                {
                    Button("Read").Execute();
                    Assert.True(OfficeHost.Pump(10000, () => lstPlaces.Count == 2));
                    Button("Read").Execute();
                    Assert.False(Reading());
                    OfficeHost.Pump(1000);
                    Assert.Equal(2, lstPlaces.Count);
                    Button("Read").Execute();
                    Assert.True(Reading());
                    Assert.True(OfficeHost.Pump(10000, () => !Reading()));
                    // Slide 1 is read from "Report.\r\n": "Report." at 0, "Sales" at 9 and "grew."
                    // at 15. A restart after the pause would have put 0 third instead.
                    Assert.Equal(new[] { 0, 9, 15 }, lstPlaces.Take(3));
                }
                finally
                {
                    Addin.clsSpeaker.GetInstance().EventHighLightSpokenWord -= fnHeard;
                }
            });
        }

        [Fact]
        public void Stop_EndsReading()
        {
            Ui.Run(delegate
            {
                Open();
                Button("Read").Execute();
                Button("Stop").Execute();
                Assert.True(OfficeHost.Pump(1000, () => !Reading()));
                Assert.Equal(Addin.SpeakState.S_READY, Addin.clsSpeaker.GetInstance().eState);
            });
        }

        [Fact]
        public void Save_WritesWavAndMp3_AndPlacesEachOnTheSlideWithAPlayEffect_AndACancelledDialogShowsNothing()
        {
            Ui.Run(delegate
            {
                string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(strDir);
                Open();
                Slide(2).Select();
                OfficeHost.SaveAnswers.Enqueue(Path.Combine(strDir, "talk.wav"));
                Button("Save").Execute();
                OfficeHost.SaveAnswers.Enqueue(Path.Combine(strDir, "speech.mp3"));
                Button("Save").Execute();
                OfficeHost.SaveAnswers.Enqueue("");
                Button("Save").Execute();
                // Pumping lets pending work from the three presses finish before messages and
                // shapes are checked.
                OfficeHost.Pump(300);
                Assert.Equal(new[] { "File Saved Successfully!", "File Saved Successfully!" }, OfficeHost.Messages);
                int iRate, iChannels;
                // Only "Thanks" is spoken, so a shorter minimum length than the Outlook test's
                // applies.
                Assert.True(Ui.WavSeconds(Path.Combine(strDir, "talk.wav"), out iRate, out iChannels) > 0.3);
                Assert.Equal(0xFF, File.ReadAllBytes(Path.Combine(strDir, "speech.mp3"))[0]);
                Assert.Equal(2, Directory.GetFiles(strDir).Length);
                Assert.Equal(new[] { "talk.wav", "speech.mp3" }, Slide(2).Shapes.Cast<PP.Shape>().Where(s => s.Type == MsoShapeType.msoMedia).Select(s => s.Name));
                // Media shapes appear in save order, but in the main sequence the later save's
                // effect comes first; both start with the previous effect.
                Assert.Equal(new[] { "speech.mp3", "talk.wav" }, Slide(2).TimeLine.MainSequence.Cast<PP.Effect>()
                    .Where(e => e.EffectType == PP.MsoAnimEffect.msoAnimEffectMediaPlay && e.Trigger == PP.MsoAnimTriggerType.msoAnimTriggerWithPrevious).Select(e => e.Shape.Name));
            });
        }

        [Fact]
        public void Option_OpensTheOptionsWindow_WhoseFormatTheNextSaveUses()
        {
            Ui.Run(delegate
            {
                string strWav = Path.GetTempFileName() + ".wav";
                Open();
                Assert.True(Ui.ChooseOptions(Button("Option"), null, null, "SAFT11kHz8BitMono"));
                int iRate, iChannels;
                Ui.SaveWav(Button("Save"), strWav, out iRate, out iChannels);
                // The 11 kHz format writes 11025 samples per second.
                Assert.Equal(11025, iRate);
                Assert.Equal(1, iChannels);
            });
        }

        [Fact]
        public void Shutdown_DeletesTheBar_WhetherOrNotItRead_AndDisconnectUnhooksTheSpeaker()
        {
            Ui.Run(delegate
            {
                Open();
                OfficeHost.Disconnect(objAddIn);
                // The bar is removed even though nothing was read.
                Assert.Null(objPowerPoint.CommandBars["valmeno"]);

                Open();
                ReadNow();
                OfficeHost.Disconnect(objAddIn);
                Assert.Null(objPowerPoint.CommandBars["valmeno"]);
                Assert.False(Ui.Hooked(Addin.clsSpeaker.GetInstance(), objAddIn));
            });
        }
    }
}
