/*
 * Drives the Outlook toolbar add-in against a simulated Outlook. Open resets saved settings and
 * the add-in's static flags, builds an Application with two sent mails, connects the add-in by its
 * ProgID and hooks the speaker's word event. Tests press buttons either on the explorer bar
 * "valmeno" or on the single bar of the active mail window. They then pump messages until the Read
 * button's caption leaves Pause, which is how a finished reading is detected. Messages the add-in
 * shows are collected in OfficeHost.Messages. Each Save takes its file name from
 * OfficeHost.SaveAnswers, where an empty answer stands for a cancelled dialog. Every test body
 * runs inside Ui.Run.
 */
extern alias Outlook;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Examples;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Xunit;
using OL = Microsoft.Office.Interop.Outlook;
using Addin = Outlook::NewToolBar;

namespace Tests
{
    public class OutlookAddInTests
    {
        private OL.Application objOutlook;
        private IDTExtensibility2 objAddIn;
        private OL.MailItem[] arrMails;
        /// <summary>
        /// Compared with the output of Words, so the assertions check character positions rather
        /// than the raw text.
        /// </summary>
        private List<string> lstHeard = new List<string>();

        /// <summary>
        /// Outlook with two received mails and the add-in connected, as in a fresh Outlook
        /// process. Each word the speaker reaches is noted as "place:length".
        /// </summary>
        private void Open()
        {
            // These values are static and would otherwise carry over from an earlier test or
            // connection; the Shutdown test calls Open twice and relies on the second connection
            // starting like the first.
            Ui.ClearSettings();
            Addin.clsPublic.HadInstantiate = true;
            Addin.Connect.glbIsPaused = false;
            OfficeHost.Messages.Clear();
            objOutlook = new OL.Application();
            arrMails = new[] { Mail("Al", "Hi", "Noon?"), Mail("Bo", "Re", "Yes.") };
            objAddIn = OfficeHost.Connect(objOutlook, "NewToolBarForOutlook.Connect");
            Addin.clsSpeaker.GetInstance().EventHighLightSpokenWord += (p, l) => lstHeard.Add(p + ":" + l);
        }

        private OL.MailItem Mail(string pFrom, string pSubject, string pBody)
        {
            // Sent is set on purpose: the new-mail test opens an unsent item and gets the "New
            // Read 2!" family of messages instead of speech.
            OL.MailItem objMail = (OL.MailItem)objOutlook.CreateItem(OL.OlItemType.olMailItem);
            objMail.SenderName = pFrom;
            objMail.Subject = pSubject;
            objMail.Body = pBody;
            objMail.Sent = true;
            return objMail;
        }

        /// <summary>
        /// Turns expected text into "index:length" for each run of non-whitespace; for example "Hi.
        /// Yes" gives "0:3" and "4:3". Because every character shifts later indexes, spacing such
        /// as "sender:" versus "sender :" matters.
        /// </summary>
        private static string[] Words(string pText) { return Regex.Matches(pText, @"\S+").Cast<Match>().Select(m => m.Index + ":" + m.Length).ToArray(); }

        private CommandBarButton Button(string pTag) { return OfficeHost.Button(objOutlook.ActiveExplorer().CommandBars, "valmeno", pTag); }

        /// <summary>
        /// Single throws unless the mail window has exactly one command bar.
        /// </summary>
        private CommandBarButton MailButton(string pTag) { return objOutlook.ActiveInspector().CommandBars.Cast<CommandBar>().Single().Controls.Cast<CommandBarButton>().First(b => b.Tag == pTag); }

        /// <summary>
        /// Either caption counts, so the tests pass under both language versions.
        /// </summary>
        private static bool Pausable(CommandBarButton pButton) { return pButton.Caption == "Pause" || pButton.Caption == "暂停"; }

        private void ReadToEnd(CommandBarButton pRead)
        {
            pRead.Execute();
            Assert.True(Pausable(pRead));
            // Pump must report within 20 s that the caption left Pause; otherwise the reading
            // never finished.
            Assert.True(OfficeHost.Pump(20000, () => !Pausable(pRead)));
        }

        [Fact]
        public void Connect_BuildsTheExplorerBar_AndEachMailWindowOpenedLaterGetsItsOwn()
        {
            Ui.Run(delegate
            {
                Open();
                Assert.Equal(new[] { "Read", "Stop", "Save", "Option" }, objOutlook.ActiveExplorer().CommandBars["valmeno"].Controls.Cast<CommandBarButton>().Select(b => b.Tag));
                arrMails[0].Display();
                CommandBar objBar = objOutlook.ActiveInspector().CommandBars.Cast<CommandBar>().Single();
                // The mail window bar's name depends on glbLangVersion, unlike the explorer bar's
                // fixed "valmeno".
                Assert.Equal(Addin.clsPublic.glbLangVersion == 0 ? "昕辰科技工具条" : "JalriVoBars", objBar.Name);
                Assert.Equal(new[] { "Read", "Stop", "Save", "Option" }, objBar.Controls.Cast<CommandBarButton>().Select(b => b.Tag));
            });
        }

        [Fact]
        public void ExplorerRead_SaysWhenNoMailIsSelected_ReadsOneMailWithItsHeader_AndSeveralNumbered_PassingOverOtherItems()
        {
            Ui.Run(delegate
            {
                Open();
                Button("Read").Execute();
                objOutlook.ActiveExplorer().AddToSelection(new OL.MeetingItem());
                Button("Read").Execute();
                Assert.Equal(new[] { "No mail is Selected!", "No mail is Selected!" }, OfficeHost.Messages);
                // Both refusals give the same message and leave the caption on Read.
                Assert.False(Pausable(Button("Read")));

                objOutlook.ActiveExplorer().ClearSelection();
                objOutlook.ActiveExplorer().AddToSelection(arrMails[0]);
                ReadToEnd(Button("Read"));
                // A single mail is read with the header form "From sender: Al." and "Subject is :
                // Hi."; the several-mail form uses "From sender : Al." instead.
                Assert.Equal(Words("From sender: Al. \rSubject is : Hi. \rMessage is : Noon?"), lstHeard);

                lstHeard.Clear();
                objOutlook.ActiveExplorer().AddToSelection(arrMails[1]);
                objOutlook.ActiveExplorer().AddToSelection(new OL.MeetingItem());
                ReadToEnd(Button("Read"));
                // Three items are now selected (two mails and a meeting), and the spoken count
                // says 3, but only the two mails are numbered and read. "Noon?" runs straight into
                // "E-Mail", so no space separates the two mails' positions.
                Assert.Equal(Words("You have selected 3e-mails. E-Mail Number 1. \rFrom sender : Al. \rSubject is : Hi. \rMessage is : Noon?"
                    + "E-Mail Number 2. \rFrom sender : Bo. \rSubject is : Re. \rMessage is : Yes."), lstHeard);
            });
        }

        [Fact]
        public void ExplorerRead_WhileReading_PausesThenResumes()
        {
            Ui.Run(delegate
            {
                Open();
                objOutlook.ActiveExplorer().AddToSelection(arrMails[0]);
                Button("Read").Execute();
                Assert.True(OfficeHost.Pump(10000, () => lstHeard.Count == 2));
                Button("Read").Execute();
                Assert.False(Pausable(Button("Read")));
                OfficeHost.Pump(1000);
                // While paused, no further word arrives within a second.
                Assert.Equal(2, lstHeard.Count);
                ReadToEnd(Button("Read"));
                // Resuming must not restart: a restart would repeat the first two entries and the
                // list would not match.
                Assert.Equal(Words("From sender: Al. \rSubject is : Hi. \rMessage is : Noon?"), lstHeard);
            });
        }

        [Fact]
        public void Stop_EndsSpeech_AndPutsEveryWindowsButtonBackToRead()
        {
            Ui.Run(delegate
            {
                Open();
                arrMails[0].Display();
                MailButton("Read").Execute();
                Assert.True(Pausable(MailButton("Read")));
                Button("Stop").Execute();
                // Stop on the explorer bar also puts the mail window's Read button back.
                Assert.False(Pausable(MailButton("Read")));
                OfficeHost.Pump(1000);
                Assert.Empty(lstHeard);
                // S_READY after Stop, as opposed to the S_PAUSE reached by a second Read.
                Assert.Equal(Addin.SpeakState.S_READY, Addin.clsSpeaker.GetInstance().eState);
            });
        }

        [Fact]
        public void ReadingThatEndsByItself_PutsEveryReadButtonBack()
        {
            Ui.Run(delegate
            {
                Open();
                arrMails[1].Display();
                ReadToEnd(MailButton("Read"));
                Assert.False(Pausable(Button("Read")));
            });
        }

        [Fact]
        public void ExplorerSave_WritesWavAndMp3_AndACancelledDialogShowsNothing_NorOneWithNoMail()
        {
            Ui.Run(delegate
            {
                // A fresh folder lets the final count of exactly two files prove that the
                // cancelled save wrote nothing.
                string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(strDir);
                Open();
                objOutlook.ActiveExplorer().AddToSelection(arrMails[1]);
                OfficeHost.SaveAnswers.Enqueue(Path.Combine(strDir, "mail.wav"));
                Button("Save").Execute();
                OfficeHost.SaveAnswers.Enqueue(Path.Combine(strDir, "other.mp3"));
                Button("Save").Execute();
                OfficeHost.SaveAnswers.Enqueue("");
                Button("Save").Execute();
                objOutlook.ActiveExplorer().ClearSelection();
                objOutlook.ActiveExplorer().AddToSelection(new OL.MeetingItem());
                Button("Save").Execute();
                // Three messages for four presses: the empty answer shows nothing, and the
                // meeting-only selection is refused.
                Assert.Equal(new[] { "File Saved Successfully!", "File Saved Successfully!", "No mail is Selected!" }, OfficeHost.Messages);
                int iRate, iChannels;
                Assert.True(Ui.WavSeconds(Path.Combine(strDir, "mail.wav"), out iRate, out iChannels) > 1);
                // MPEG audio frames start with a 0xFF sync byte, so the .mp3 was really encoded.
                Assert.Equal(0xFF, File.ReadAllBytes(Path.Combine(strDir, "other.mp3"))[0]);
                Assert.Equal(2, Directory.GetFiles(strDir).Length);
            });
        }

        [Fact]
        public void MailWindowRead_ReadsTheHtmlSelectionOrTheBody_PausesOnUnchangedTextAndRestartsOnChanged()
        {
            Ui.Run(delegate
            {
                Open();
                // The body is changed before Display so that the window shows the new text.
                arrMails[0].Body = "Noon at the park?";
                arrMails[0].Display();
                ReadToEnd(MailButton("Read"));
                // The mail window's header is spaced "Subject is:" rather than the explorer's
                // "Subject is :".
                Assert.Equal(Words("From sender: Al. \rSubject is: Hi. \rMessage is: Noon at the park?"), lstHeard);

                lstHeard.Clear();
                MailButton("Read").Execute();
                Assert.True(OfficeHost.Pump(10000, () => lstHeard.Count == 1));
                MailButton("Read").Execute();
                Assert.False(Pausable(MailButton("Read")));
                // One word in, a second Read pauses, and the speaker reports S_PAUSE.
                Assert.Equal(Addin.SpeakState.S_PAUSE, Addin.clsSpeaker.GetInstance().eState);

                // HTMLEditor is the mshtml document; findText narrows the range to "park", and
                // select makes it the document's selection.
                mshtml.IHTMLTxtRange objRange = ((mshtml.HTMLDocument)objOutlook.ActiveInspector().HTMLEditor).body.createTextRange();
                objRange.findText("park");
                objRange.select();
                lstHeard.Clear();
                ReadToEnd(MailButton("Read"));
                // The selection differs from the paused text, so reading restarts with the header
                // and then only "park", not "Message is:".
                Assert.Equal(Words("From sender: Al. \rSubject is: Hi. \rpark"), lstHeard);
            });
        }

        [Fact]
        public void MailWindowRead_ReadsTheSelectionOfOtherEditorsWhereTheyOfferOne()
        {
            Ui.Run(delegate
            {
                Open();
                objOutlook.WordMail = true;
                arrMails[0].Body = "Noon at the park?";
                arrMails[0].Display();
                ((Microsoft.Office.Interop.Word.Document)objOutlook.ActiveInspector().WordEditor).Application.Selection.SetRange(8, 11);
                ReadToEnd(MailButton("Read"));
                Assert.Equal(Words("From sender: Al. \rSubject is: Hi. \rthe"), lstHeard);

                objOutlook.WordMail = false;
                arrMails[1].BodyFormat = OL.OlBodyFormat.olFormatPlain;
                arrMails[1].Display();
                lstHeard.Clear();
                // A plain-format mail with WordMail off offers no selection, so the whole body is
                // read with its "Message is:" label.
                ReadToEnd(MailButton("Read"));
                Assert.Equal(Words("From sender: Bo. \rSubject is: Re. \rMessage is: Yes."), lstHeard);
            });
        }

        [Fact]
        public void MailWindowStopAndSave_TheBodyOrTheSelectionAfterTheHeader()
        {
            Ui.Run(delegate
            {
                // GetTempFileName creates an empty file; appending an extension gives a separate
                // path that does not exist yet.
                string strMp3 = Path.GetTempFileName() + ".mp3", strWav = Path.GetTempFileName() + ".wav", strExpected = Path.GetTempFileName() + ".wav";
                Open();
                arrMails[0].Body = "Noon at the park?";
                arrMails[0].Display();
                MailButton("Read").Execute();
                MailButton("Stop").Execute();
                Assert.False(Pausable(MailButton("Read")));
                OfficeHost.SaveAnswers.Enqueue(strMp3);
                MailButton("Save").Execute();
                Assert.Equal(new[] { "File Saved Successfully!" }, OfficeHost.Messages);
                // With nothing selected, Save writes the header and body as MP3.
                Assert.Equal(0xFF, File.ReadAllBytes(strMp3)[0]);

                mshtml.IHTMLTxtRange objRange = ((mshtml.HTMLDocument)objOutlook.ActiveInspector().HTMLEditor).body.createTextRange();
                objRange.findText("park");
                objRange.select();
                OfficeHost.SaveAnswers.Enqueue(strWav);
                MailButton("Save").Execute();
                Addin.clsSpeaker objSpeaker = Addin.clsSpeaker.GetInstance();
                // Builds the expected WAV directly from the speaker with the header, selection and
                // format Save should use. Comparing only file lengths tells whether the same text
                // and format went in.
                Assert.True(objSpeaker.SaveToWav(strExpected, "From sender: Al\r. Subject is: Hi\r. park", objSpeaker.GetAudioFormatType("SAFT16kHz16BitStereo")));
                Assert.Equal(new FileInfo(strExpected).Length, new FileInfo(strWav).Length);
            });
        }

        [Fact]
        public void NewMailWindow_ReadStopAndSaveShowTheirMessages_AndOptionOpensTheOptionsWindow()
        {
            Ui.Run(delegate
            {
                Open();
                ((OL.MailItem)objOutlook.CreateItem(OL.OlItemType.olMailItem)).Display();
                MailButton("Read").Execute();
                MailButton("Stop").Execute();
                MailButton("Save").Execute();
                // An unsent mail's buttons only show these messages and do not speak.
                Assert.Equal(new[] { "New Read 2!", "New Stop 2!", "New Save 2!" }, OfficeHost.Messages);
                Form objShown = null;
                // The window hook is static, so it is cleared in finally to keep a failed
                // assertion from leaving it set for later tests.
                OfficeHost.OnWindow = f => { objShown = f; f.Close(); };
                try
                {
                    MailButton("Option").Execute();
                    Assert.True(OfficeHost.Pump(2000, () => objShown != null));
                }
                finally
                {
                    OfficeHost.OnWindow = null;
                }
            });
        }

        [Fact]
        public void Option_ChoicesAreWhatTheNextReadAndSaveUse()
        {
            Ui.Run(delegate
            {
                string strWav = Path.GetTempFileName() + ".wav";
                Open();
                // The -3 choice is checked only through timing: 11 words at 175 per minute take
                // about 3.77 s, and the reading must last longer than that.
                Assert.True(Ui.ChooseOptions(Button("Option"), null, -3, "SAFT12kHz16BitMono"));
                objOutlook.ActiveExplorer().AddToSelection(arrMails[0]);
                DateTime dtStart = DateTime.Now;
                ReadToEnd(Button("Read"));
                Assert.True((DateTime.Now - dtStart).TotalSeconds > 11 * 60.0 / 175);
                int iRate, iChannels;
                Ui.SaveWav(Button("Save"), strWav, out iRate, out iChannels);
                // Save follows the format chosen in Options: 12 kHz, one channel.
                Assert.Equal(12000, iRate);
                Assert.Equal(1, iChannels);
            });
        }

        [Fact]
        public void Shutdown_DeletesTheExplorerBar_WhetherOrNotItRead_AndDisconnectUnhooksTheSpeaker()
        {
            Ui.Run(delegate
            {
                Open();
                arrMails[0].Display();
                // The mail window was displayed but nothing was read; the explorer bar must still
                // be removed.
                OfficeHost.Disconnect(objAddIn);
                Assert.Null(objOutlook.ActiveExplorer().CommandBars["valmeno"]);

                Open();
                objOutlook.ActiveExplorer().AddToSelection(arrMails[1]);
                ReadToEnd(Button("Read"));
                OfficeHost.Disconnect(objAddIn);
                Assert.Null(objOutlook.ActiveExplorer().CommandBars["valmeno"]);
                // After a full reading and Disconnect, the speaker no longer holds a handler from
                // this add-in.
                Assert.False(Ui.Hooked(Addin.clsSpeaker.GetInstance(), objAddIn));
            });
        }

        [Fact]
        public void ClsCommon_GetVoiceNameReadsTheToken_AndSetVoiceChangesTheDefaultOnlyWhenReadyAndKnown()
        {
            Ui.Run(delegate
            {
                Open();
                Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Speech\Voices\Tokens\VW Kate\Attributes").SetValue("Name", "Kate");
                Assert.Equal("Kate", Addin.clsCommon.GetVoiceName("VW Kate"));
                // An unknown token yields an empty name rather than an error.
                Assert.Equal("", Addin.clsCommon.GetVoiceName("No Such Token"));

                Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Speech\Voices").SetValue("DefaultTokenId", "before");
                // Read through a key of its own each time: under Mono, SetVoice closing its key
                // empties every other key open on the same path.
                Func<object> fnDefault = () => Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Speech\Voices").GetValue("DefaultTokenId");
                // An unknown voice name leaves the default untouched.
                Addin.clsCommon.SetVoice("Nobody");
                Assert.Equal("before", fnDefault());
                objOutlook.ActiveExplorer().AddToSelection(arrMails[1]);
                Button("Read").Execute();
                Addin.clsCommon.SetVoice("Kate");
                // While reading, even a known voice is refused.
                Assert.Equal("before", fnDefault());
                Button("Stop").Execute();
                Addin.clsCommon.SetVoice("Kate");
                // Once stopped, the default becomes the full HKEY_LOCAL_MACHINE path of the token
                // whose Name attribute matched.
                Assert.Equal(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\VW Kate", fnDefault());
            });
        }
    }
}
