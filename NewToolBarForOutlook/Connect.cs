/*
 * Connects an Outlook add-in that reads mail aloud and saves it as audio, through a Read, Stop,
 * Save and Option toolbar on the main window and on each opened mail window. OnConnection keeps
 * the application and the shared clsSpeaker, then OnStartupComplete builds the main bar and hooks
 * NewInspector so every mail window gets its own bar. Clicks build spoken text from the selected
 * mails or the open mail, read voice, rate and output format from HKCU through WScript.Shell, and
 * then start, pause, resume or render speech. The static CurReadState records which window owns
 * the speech, so each source stops the other before it starts.
 */
namespace NewToolBar
{
    using Extensibility;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using SpeechLib;
    using System.Windows.Forms;
    using System.Management;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// The Guid and ProgId are what Outlook registers and creates the add-in by. The ProgId text
    /// also appears in every button's OnAction string, so renaming one means renaming the other.
    /// </summary>
    [Guid("3BB1B881-A9DA-4BBC-89B4-35BC4A7FDDF6"), ProgId("NewToolBarForOutlook.Connect")]
    public class Connect : IDTExtensibility2
    {
        /// <summary>
        /// Typed view of the host that OnConnection casts once. Every handler uses it for
        /// ActiveExplorer, ActiveInspector, Inspectors and Version, so it must be set before any
        /// toolbar exists.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application CurApplication;
        /// <summary>
        /// The main window's bar, named "valmeno". OnBeginShutdown finds and deletes it by that
        /// name, not through this field.
        /// </summary>
        private Microsoft.Office.Core.CommandBar cmdToolBar;
        /// <summary>
        /// One button that toggles between Read and Pause by caption and icon. SetButtonCaption
        /// relabels it from the read, stop and read-ended handlers.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton cmdBbtnRead;
        private Microsoft.Office.Core.CommandBarButton cmdBbtnStop;
        private Microsoft.Office.Core.CommandBarButton cmdBbtnSave;
        private Microsoft.Office.Core.CommandBarButton cmdBbtnOption;
        /// <summary>
        /// Bar of the most recently opened sent or received mail. Each new inspector of that kind
        /// overwrites this field and its four buttons.
        /// </summary>
        private Microsoft.Office.Core.CommandBar MailToolBar;
        /// <summary>
        /// These four buttons are what GetCurButton falls back to when it cannot find a button on
        /// an inspector's own bar, so they always refer to the last such window opened.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton MailBbtnRead;
        private Microsoft.Office.Core.CommandBarButton MailBbtnStop;
        private Microsoft.Office.Core.CommandBarButton MailBbtnSave;
        private Microsoft.Office.Core.CommandBarButton MailBbtnOption;
        /// <summary>
        /// Bar of the most recently opened draft, overwritten by each new compose window in the
        /// same way.
        /// </summary>
        private Microsoft.Office.Core.CommandBar NewMailToolBar;
        private Microsoft.Office.Core.CommandBarButton NewMailBbtnRead;
        private Microsoft.Office.Core.CommandBarButton NewMailBbtnStop;
        private Microsoft.Office.Core.CommandBarButton NewMailBbtnSave;
        private Microsoft.Office.Core.CommandBarButton NewMailBbtnOption;
        /// <summary>
        /// The Inspectors collection that carries the NewInspector subscription. It is held in a
        /// field so the subscription stays attached to a live object for the add-in's lifetime.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Inspectors OLInspectors;
        /// <summary>
        /// This is static, so the read state is shared across instances and tells explorer speech
        /// apart from inspector speech.
        /// </summary>
        private static olReadState CurReadState;
        /// <summary>
        /// The mail the text was last built from. The multi-mail loops and BuildSelection overwrite
        /// it on each item.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.MailItem olMailItem;
        /// <summary>
        /// Text last handed to the speaker or to the save path. MailBbtnRead_Click compares a
        /// freshly built text against it to choose between pausing or resuming and restarting.
        /// </summary>
        private string glbSelection;
        /// <summary>
        /// Untyped copy of the host, used by AddToolbar's late-bound lookups through reflection.
        /// </summary>
        private object applicationObject;
        private object addInInstance;
        /// <summary>
        /// The one options window that all Option buttons share. It stays null until first use.
        /// </summary>
        private FrmOption frmOption = null;
        /// <summary>
        /// The shared clsSpeaker singleton. Every instance of this class gets the same object from
        /// GetInstance.
        /// </summary>
        public clsSpeaker cSpeaker = null;

        /// <summary>
        /// Outlook creates the add-in through COM with this parameterless constructor. The speaker
        /// is fetched later, in OnConnection.
        /// </summary>
        public Connect()
        {
            this.cSpeaker = null;
        }

        /// <summary>
        /// Outlook hands in itself and the add-in object. Loaded after Outlook's start, the
        /// toolbars are built at once; at its start they wait for OnStartupComplete.
        /// </summary>
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            this.applicationObject = application;
            this.addInInstance = addInInst;
            this.CurApplication = (Microsoft.Office.Interop.Outlook.Application)application;
            // Published so clsPublic.GetActiveInspectorSelectedText can reach the active mail
            // window without a Connect instance.
            clsPublic.glbOutlookApp = this.CurApplication;
            // Only the speaker reference is taken here. Its word and end events are hooked on the
            // first Read or Save click, guarded by clsPublic.HadInstantiate.
            this.cSpeaker = clsSpeaker.GetInstance();
            if (connectMode != Extensibility.ext_ConnectMode.ext_cm_Startup)
            {
                // When the add-in is switched on after Outlook has started, Outlook does not raise
                // OnStartupComplete. So it is called directly here, and the toolbars appear at
                // once.
                this.OnStartupComplete(ref custom);
            }
        }

        /// <summary>
        /// The explorer gets its toolbar now, and each mail window one when it opens.
        /// </summary>
        public void OnStartupComplete(ref System.Array custom)
        {
            // The main bar is built before NewInspector is hooked, so cmdBbtnRead and the other
            // explorer buttons exist before any mail window's handler can touch them.
            LoadBar();
            this.OLInspectors = this.CurApplication.Inspectors;
            // From here on, each opened mail window runs OLInspectors_NewInspector and gets a bar.
            // Windows already open at this point get none.
            this.OLInspectors.NewInspector += new InspectorsEvents_NewInspectorEventHandler(OLInspectors_NewInspector);
        }

        /// <summary>
        /// The explorer's toolbar, named as OnBeginShutdown deletes it. Each button's tag is its
        /// English function, whatever the caption's language.
        /// </summary>
        private void LoadBar()
        {
            // Language 0 from clsPublic selects Chinese captions and icons. Any other value
            // selects English.
            bool blnCN = clsPublic.glbLangVersion == 0;
            // The "!<ProgId>" form routes a button's clicks to this COM add-in instead of to a
            // macro.
            string strOnAction = "!<NewToolBarForOutlook.Connect>";
            // AddToolbar returns null on failure. Each AddButton below then fails inside its own
            // try and returns null too, so the explorer button fields can end up null.
            this.cmdToolBar = AddToolbar("valmeno");
            // Tags are the English function names in both languages. Captions and icons follow
            // blnCN, and the icons are chosen here once; SetButtonCaption changes them later.
            this.cmdBbtnRead = AddButton(this.cmdToolBar, blnCN ? "朗读" : "Read", "Read", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallPlayCN : NewToolBar.Properties.Resources.SmallPlayEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnRead_Click));
            this.cmdBbtnStop = AddButton(this.cmdToolBar, blnCN ? "停止" : "Stop", "Stop", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallStopCN : NewToolBar.Properties.Resources.SmallStopEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnStop_Click));
            this.cmdBbtnSave = AddButton(this.cmdToolBar, blnCN ? "保存" : "Save", "Save", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallSaveCN : NewToolBar.Properties.Resources.SmallSaveEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnSave_Click));
            this.cmdBbtnOption = AddButton(this.cmdToolBar, blnCN ? "选项" : "Option", "Option", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallOptionCN : NewToolBar.Properties.Resources.SmallOptionEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnOption_Click));
        }

        /// <summary>
        /// A mail window gets the bar GetCurButton looks up: a mail that was sent or received gets
        /// the reading buttons, a new mail its own four.
        /// </summary>
        private void OLInspectors_NewInspector(Microsoft.Office.Interop.Outlook.Inspector pInspector)
        {
            bool blnCN = clsPublic.glbLangVersion == 0;
            string strOnAction = "!<NewToolBarForOutlook.Connect>";
            // The bar's name depends on the language and must match the pToolBarName that
            // GetCurButton looks up. The last argument, true, makes the bar temporary, as in
            // AddToolbar.
            Microsoft.Office.Core.CommandBar tToolBar = pInspector.CommandBars.Add(blnCN ? "昕辰科技工具条" : "JalriVoBars", MsoBarPosition.msoBarTop, Type.Missing, true);
            tToolBar.Visible = true;
            // Sent is true for mail that was sent or received and false for a draft being
            // composed. This is what picks between the two sets of fields and handlers.
            if (((MailItem)pInspector.CurrentItem).Sent)
            {
                // Each sent or received mail window overwrites these fields, so they always hold
                // the buttons of the last such window opened.
                this.MailToolBar = tToolBar;
                this.MailBbtnRead = AddButton(tToolBar, blnCN ? "朗读" : "Read", "Read", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallPlayCN : NewToolBar.Properties.Resources.SmallPlayEN, new _CommandBarButtonEvents_ClickEventHandler(MailBbtnRead_Click));
                this.MailBbtnStop = AddButton(tToolBar, blnCN ? "停止" : "Stop", "Stop", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallStopCN : NewToolBar.Properties.Resources.SmallStopEN, new _CommandBarButtonEvents_ClickEventHandler(MailBbtnStop_Click));
                this.MailBbtnSave = AddButton(tToolBar, blnCN ? "保存" : "Save", "Save", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallSaveCN : NewToolBar.Properties.Resources.SmallSaveEN, new _CommandBarButtonEvents_ClickEventHandler(MailBbtnSave_Click));
                this.MailBbtnOption = AddButton(tToolBar, blnCN ? "选项" : "Option", "Option", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallOptionCN : NewToolBar.Properties.Resources.SmallOptionEN, new _CommandBarButtonEvents_ClickEventHandler(MailBbtnOption_Click));
            }
            else
            {
                // Drafts get separate fields and the NewMailBbtn* handlers. GetCurButton's
                // fallback never uses these.
                this.NewMailToolBar = tToolBar;
                this.NewMailBbtnRead = AddButton(tToolBar, blnCN ? "朗读" : "Read", "Read", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallPlayCN : NewToolBar.Properties.Resources.SmallPlayEN, new _CommandBarButtonEvents_ClickEventHandler(NewMailBbtnRead_Click));
                this.NewMailBbtnStop = AddButton(tToolBar, blnCN ? "停止" : "Stop", "Stop", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallStopCN : NewToolBar.Properties.Resources.SmallStopEN, new _CommandBarButtonEvents_ClickEventHandler(NewMailBbtnStop_Click));
                this.NewMailBbtnSave = AddButton(tToolBar, blnCN ? "保存" : "Save", "Save", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallSaveCN : NewToolBar.Properties.Resources.SmallSaveEN, new _CommandBarButtonEvents_ClickEventHandler(NewMailBbtnSave_Click));
                this.NewMailBbtnOption = AddButton(tToolBar, blnCN ? "选项" : "Option", "Option", strOnAction, 0, blnCN ? NewToolBar.Properties.Resources.SmallOptionCN : NewToolBar.Properties.Resources.SmallOptionEN, new _CommandBarButtonEvents_ClickEventHandler(NewMailBbtnOption_Click));
            }
        }

        /// <summary>
        /// Creates a temporary, visible bar at the top of the host's command bars and returns it.
        /// Any failure on the way gives null instead of an exception.
        /// </summary>
        private Microsoft.Office.Core.CommandBar AddToolbar(string pToolbarName)
        {
            Microsoft.Office.Core.CommandBar tToolBar = null;
            Microsoft.Office.Core.CommandBars mCommandBars = null;
            try
            {
                object objApp;
                try
                {
                    // Some hosts expose CommandBars on the application object itself. Outlook
                    // exposes them on the active explorer, so this falls back to that.
                    mCommandBars = (Microsoft.Office.Core.CommandBars)this.applicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, this.applicationObject, null);
                }
                catch (System.Exception)
                {
                    // Both lookups are late-bound through reflection, so the code does not depend
                    // on the host's type. ActiveExplorer is read again on each call.
                    objApp = this.applicationObject.GetType().InvokeMember("ActiveExplorer", BindingFlags.GetProperty, null, this.applicationObject, null);
                    mCommandBars = (Microsoft.Office.Core.CommandBars)objApp.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, objApp, null);
                }
                // Type.Missing leaves the optional MenuBar argument at its default.
                object objTemp = Type.Missing;
                // The last argument, true, makes the bar temporary, so Office discards it when the
                // host closes.
                tToolBar = mCommandBars.Add(pToolbarName, Microsoft.Office.Core.MsoBarPosition.msoBarTop, objTemp, true);
                tToolBar.Visible = true;
                return tToolBar;
            }
            catch
            {
                // A failed lookup or Add returns null silently, with no message.
                return null;
            }
        }

        /// <summary>
        /// Unlike the AddButton overloads, this always adds a new control and sets a built-in icon
        /// by FaceId number. It does no lookup and sets no OnAction.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton MakeNewButton(Microsoft.Office.Core.CommandBar pCommandBar, string pCaption, string pTag, int pFaceID, Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
        {
            object objTemp = Type.Missing;
            try
            {
                Microsoft.Office.Core.CommandBarButton pCmdBtn = (Microsoft.Office.Core.CommandBarButton)pCommandBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, objTemp, objTemp, objTemp, objTemp);
                pCmdBtn.Caption = pCaption;
                pCmdBtn.Tag = pTag;
                pCmdBtn.FaceId = pFaceID;
                pCmdBtn.Click += pClickEventHandler;
                return pCmdBtn;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This overload works only on the main bar, cmdToolBar. The caption serves as the lookup
        /// key, the tag and the tooltip all at once.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton AddButton(string pCaption, int pFaceID, Bitmap pBitmap, Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
        {
            object objTemp = Type.Missing;
            try
            {
                Microsoft.Office.Core.CommandBarButton tCmdBtn;
                try
                {
                    // An existing control with the same caption is reused, and only a missing one
                    // is added. This keeps duplicates out when the handler is attached again.
                    tCmdBtn = (Microsoft.Office.Core.CommandBarButton)this.cmdToolBar.Controls[pCaption];
                }
                catch
                {
                    tCmdBtn = (Microsoft.Office.Core.CommandBarButton)this.cmdToolBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, objTemp, objTemp, objTemp, objTemp);
                }
                tCmdBtn.Caption = pCaption;
                tCmdBtn.Tag = pCaption;
                // This is the same ProgId routing string that LoadBar passes as strOnAction.
                tCmdBtn.OnAction = "!<NewToolBarForOutlook.Connect>";
                tCmdBtn.TooltipText = pCaption;
                // PasteFace reads the icon from the clipboard, so this overwrites whatever the
                // user had copied there.
                Clipboard.SetImage(pBitmap);
                tCmdBtn.PasteFace();
                tCmdBtn.Click += pClickEventHandler;
                return tCmdBtn;
            }
            catch (System.Exception)
            {
                // Only this overload reports a failure to the user. The other one returns null
                // without a message.
                System.Windows.Forms.MessageBox.Show("Error adding button: " + pCaption, "Error");
                return null;
            }
        }

        /// <summary>
        /// Finds or creates a button keyed by pTag on the given bar, then sets its style, texts,
        /// action, click handler and icon. It returns null if any step throws.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton AddButton(Microsoft.Office.Core.CommandBar pToolBar, string pCaption, string pTag, string pOnAction, int pFaceID, Bitmap pBitmap, Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
        {
            object objTemp = Type.Missing;
            try
            {
                Microsoft.Office.Core.CommandBarButton tCmdBtn;
                try
                {
                    // When the lookup throws, the catch below adds a new control. Either way, the
                    // properties that follow are written over the button.
                    tCmdBtn = (Microsoft.Office.Core.CommandBarButton)pToolBar.Controls[pTag];
                }
                catch
                {
                    tCmdBtn = (Microsoft.Office.Core.CommandBarButton)pToolBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, objTemp, objTemp, objTemp, objTemp);
                }
                // The style shows both the icon and the caption. Without it, a button with a
                // Picture could show only one of them.
                tCmdBtn.Style = MsoButtonStyle.msoButtonIconAndCaption;
                tCmdBtn.Caption = pCaption;
                tCmdBtn.Tag = pTag;
                tCmdBtn.OnAction = pOnAction;
                tCmdBtn.TooltipText = pCaption;
                // The handler is hooked before the icon is set. A failure while setting Picture
                // still leaves the click wired, but the method returns null.
                tCmdBtn.Click += pClickEventHandler;
                // Unlike the other overload, the icon is set through Picture, which leaves the
                // clipboard untouched.
                tCmdBtn.Picture = clsImageConverter.ImageToIPicture(pBitmap);
                return tCmdBtn;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        #region '起动工具栏事件'
        /// <summary>
        /// Reads the mails selected in the main window, or toggles pause and resume if speech is
        /// already under way.
        /// </summary>
        public void cmdBbtnRead_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            // WScript.Shell is created late-bound here for its RegRead, which takes a full key
            // path whose last part is the value name.
            Type objStype = typeof(WScript.Shell);
            Object objShellObj = Activator.CreateInstance(objStype);
            string tRegPath = "";
            Microsoft.Office.Interop.Outlook.Selection tCurSelection;
            // If no explorer is open this is null, and reading Selection below throws. The catch
            // turns that into the "no mail selected" message.
            Microsoft.Office.Interop.Outlook.Explorer CurExplorer = CurApplication.ActiveExplorer();
            try
            {
                tCurSelection = CurExplorer.Selection;
            }
            catch
            {
                if (clsPublic.glbLangVersion == 0)
                    System.Windows.Forms.MessageBox.Show("没有选择邮件！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                else
                    System.Windows.Forms.MessageBox.Show("No mail is Selected!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            // Outlook's Selection is 1-based. Several selected items pass this check even if none
            // of them is a mail, and then only the "You have selected" header is built.
            int i = tCurSelection.Count;
            // An item that is not a mail, such as a meeting request, counts as no mail selected.
            if (i == 0 || (i == 1 && !(tCurSelection[1] is Microsoft.Office.Interop.Outlook.MailItem)))
            {
                if (clsPublic.glbLangVersion == 0)
                    System.Windows.Forms.MessageBox.Show("没有选择邮件！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                else
                    System.Windows.Forms.MessageBox.Show("No mail is Selected!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                // HadInstantiate is a one-shot flag. The shared speaker is fetched and both events
                // are hooked only once, and clearing the flag prevents duplicate handler
                // subscriptions on later clicks.
                if (clsPublic.HadInstantiate)
                {
                    cSpeaker = clsSpeaker.GetInstance();
                    cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                    cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);
                    clsPublic.HadInstantiate = false;
                }
                // This mirrors MailBbtnRead_Click. Inspector speech is stopped before the explorer
                // toolbar reads, so only one source speaks at a time.
                if (CurReadState == olReadState.InspectorReading)
                {
                    cmdBbtnStop_Click(cmdBbtnStop, ref pBool);
                }
                // For one mail, with sender "Ann" and subject "Hi", the text is "From sender: Ann.
                // ", a carriage return, "Subject is : Hi. ", a carriage return, then "Message is :
                // " and the body.
                if (i == 1)
                {
                    this.olMailItem = (Microsoft.Office.Interop.Outlook.MailItem)tCurSelection[1];
                    this.glbSelection = "";
                    this.glbSelection = this.glbSelection + "From sender: " + this.olMailItem.SenderName + ". " + '\r';
                    this.glbSelection = this.glbSelection + "Subject is : " + this.olMailItem.Subject + ". " + '\r';
                    this.glbSelection = this.glbSelection + "Message is : " + this.olMailItem.Body;
                }
                else
                {
                    // The for initializer first builds the header from the original count, and
                    // only then resets i to 1 as the 1-based index for Outlook's Selection
                    // collection. Swapping these two steps would make the header always say 1.
                    for (this.glbSelection = "You have selected " + i + "e-mails. ", i = 1; i <= tCurSelection.Count; i++)
                    {
                        // Items that are not mails are passed over.
                        if (!(tCurSelection[i] is Microsoft.Office.Interop.Outlook.MailItem)) continue;
                        // Numbers come from the selection index, so skipped items leave gaps. With
                        // a mail, a meeting and a mail selected, the text reads "E-Mail Number 1"
                        // and then "E-Mail Number 3".
                        this.olMailItem = (Microsoft.Office.Interop.Outlook.MailItem)tCurSelection[i];
                        this.glbSelection = this.glbSelection + "E-Mail Number " + i.ToString() + ". " + '\r';
                        this.glbSelection = this.glbSelection + "From sender : " + this.olMailItem.SenderName + ". " + '\r';
                        this.glbSelection = this.glbSelection + "Subject is : " + this.olMailItem.Subject + ". " + '\r';
                        this.glbSelection = this.glbSelection + "Message is : " + this.olMailItem.Body;
                    }

                }
                // The speaker state drives the button as a toggle. READY starts reading, PAUSE
                // resumes and READING pauses. Any other state leaves the button unchanged.
                switch (cSpeaker.eState)
                {
                    // A fresh read re-reads the voice and rate from the registry each time, so
                    // changes made in the options window apply from the next Read.
                    case SpeakState.S_READY:
                        // Both flags go back to their start values because a new read begins at
                        // the start of the text.
                        glbIsBackCursor = false;
                        if (glbIsPaused)
                        {
                            glbIsPaused = false;
                        }
                        // The RegRead path names the OutlookReader value under the JalriVo\Office
                        // key in HKCU.
                        tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookReader";
                        try
                        {
                            // RegRead throws when the value is missing, and the empty catch then
                            // leaves the speaker's current voice in place.
                            string tVoiceName = objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString();
                            // An empty registry value means no voice has been chosen yet. For
                            // language 0 the first available voice in glbVoice order is taken, and
                            // otherwise the first installed voice is used.
                            if (tVoiceName == "")
                            {
                                string tsVoice = "";
                                // A separate SpVoice is created only to list the installed voices.
                                // The speaker's own voice is changed afterwards through
                                // cSpeaker.SetVoice.
                                SpVoice voiceTest_ = new SpVoiceClass();
                                if (clsPublic.glbLangVersion == 0)
                                {
                                    for (int tp = 0; tp < clsPublic.glbVoice.Length; tp++)
                                    {
                                        // glbVoice holds Chinese display names, and GetVoiceEN
                                        // maps them to the engine's Name attribute, for example
                                        // "莉莉" to "Microsoft Lili".
                                        tsVoice = clsPublic.GetVoiceEN(clsPublic.glbVoice[tp]);
                                        foreach (ISpeechObjectToken voiceObj_ in voiceTest_.GetVoices("", ""))
                                        {
                                            if (tsVoice == voiceObj_.GetAttribute("Name").ToString())
                                            {
                                                tVoiceName = tsVoice;
                                                // Setting tp to the array length ends the outer loop
                                                // after the inner break, so the first match wins.
                                                tp = clsPublic.glbVoice.Length;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With no voices installed, Item(0) throws and the empty catch
                                    // keeps the current voice. If none of glbVoice matches,
                                    // tVoiceName stays "", and SetVoice finds no match and changes
                                    // nothing.
                                    tVoiceName = voiceTest_.GetVoices("", "").Item(0).GetAttribute("Name").ToString();
                                }
                            }
                            // clsSpeaker.SetVoice compares against each token's Name attribute, so
                            // the registry must hold the engine's name, not a display name.
                            cSpeaker.SetVoice(tVoiceName);
                        }
                        catch
                        {
                        }
                        tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookRate";
                        try
                        {
                            // A missing or non-numeric rate value throws. The catch then keeps the
                            // current rate, and GetRealSpeed converts the stored setting to the
                            // engine rate.
                            int tRate = int.Parse(objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString());
                            // A stored step of 0, for example, is mapped by GetRealSpeed to a SAPI
                            // rate of -2 before it reaches the voice.
                            cSpeaker.SetRate(clsCommon.GetRealSpeed(tRate));
                        }
                        catch
                        {
                        }
                        // The caption is changed before speaking starts. A text that ends at once
                        // raises ReadEnded through the message loop, and that handler sets it back
                        // to Read.
                        SetButtonCaption(cmdBbtnRead, "Pause");
                        // This marks the main window as the speech's owner, so MailBbtnRead_Click
                        // knows to stop this speech first.
                        CurReadState = olReadState.ExplorerReading;
                        // Read is asynchronous and returns at once. The stream number it keeps is
                        // what objVoice_EndStream matches to raise ReadEnded.
                        cSpeaker.Read(this.glbSelection);
                        break;
                    // An inspector's own pause leaves CurReadState at InspectorReading, and the
                    // check above stops it before this switch, so a pause reaching this branch
                    // normally comes from this button.
                    case SpeakState.S_PAUSE:
                        CurReadState = olReadState.ExplorerReading;
                        cSpeaker.Resume();
                        glbIsPaused = false;
                        SetButtonCaption(cmdBbtnRead, "Pause");
                        // DoEvents lets Office repaint the relabelled button before the handler
                        // returns.
                        System.Windows.Forms.Application.DoEvents();
                        break;
                    case SpeakState.S_READING:
                        CurReadState = olReadState.ExplorerReading;
                        cSpeaker.Pause();
                        glbIsPaused = true;
                        SetButtonCaption(cmdBbtnRead, "Read");
                        System.Windows.Forms.Application.DoEvents();
                        break;
                }
            }
        }

        /// <summary>
        /// Stops any speech, whichever window started it, and returns every Read button to its Read
        /// face.
        /// </summary>
        public void cmdBbtnStop_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            try
            {
                // CurReadState is cleared first, so even if Stop throws, later clicks no longer
                // treat any window as the speech's owner.
                CurReadState = olReadState.IsNotReading;
                // The whole stop is inside an empty catch.
                cSpeaker.Stop();
                // Stop sets the speaker to S_READY itself, so a click while paused also ends with
                // the speaker ready for a new Read.
                SetButtonCaption(cmdBbtnRead, "Read");
                // Every open inspector's toggle button is reset, not just the active one, because
                // any of them may show "Pause".
                foreach (Microsoft.Office.Interop.Outlook.Inspector CurInspector in this.CurApplication.Inspectors)
                {
                    // GetCurButton is asked for "Pause", the caption the button shows while
                    // speaking, and it is relabelled to "Read".
                    SetButtonCaption(GetCurButton(CurInspector, "Pause"), "Read");
                }
                // A missing Pause button makes GetCurButton fall back to MailBbtnRead. If that is
                // null, SetButtonCaption throws, and the catch skips this line and any remaining
                // windows.
                glbIsPaused = false;
            }
            catch
            {
            }
        }


        /// <summary>
        /// Renders the selected mails to a WAV or MP3 file chosen by the user, then reports the
        /// outcome in a message box.
        /// </summary>
        public void cmdBbtnSave_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            // Clearing the shared text means a later inspector read sees a difference and restarts
            // rather than resuming.
            this.glbSelection = "";
            Type objStype = typeof(WScript.Shell);
            Object objShellObj = Activator.CreateInstance(objStype);
            string tRegPath = "";
            // A progress window is created up front but shown only once a file name has been
            // chosen.
            FrmFlash frmFlash = new FrmFlash();
            // blFlag is the outcome of the save. blSuccess means no outcome message is shown,
            // because nothing was attempted or the user cancelled.
            bool blFlag = false;
            bool blSuccess = false;
            string tOutPutFile = "";
            Microsoft.Office.Interop.Outlook.Selection CurSelection;
            Microsoft.Office.Interop.Outlook.Explorer CurExplorer = CurApplication.ActiveExplorer();
            try
            {
                try
                {
                    CurSelection = CurExplorer.Selection;
                }
                catch
                {
                    if (clsPublic.glbLangVersion == 0)
                        System.Windows.Forms.MessageBox.Show("没有选择邮件！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    else
                        System.Windows.Forms.MessageBox.Show("No mail is Selected!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    // Nothing was saved, so finally shows no save message either.
                    blSuccess = true;
                    return;
                }
                int i = CurSelection.Count;
                // This is the same test as the read button. Two or more selected non-mail items
                // still pass it.
                if (i == 0 || (i == 1 && !(CurSelection[1] is Microsoft.Office.Interop.Outlook.MailItem)))
                {
                    if (clsPublic.glbLangVersion == 0)
                        System.Windows.Forms.MessageBox.Show("没有选择邮件！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    else
                        System.Windows.Forms.MessageBox.Show("No mail is Selected!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    blSuccess = true;
                    return;
                }
                if (i == 1)
                {
                    this.olMailItem = (Microsoft.Office.Interop.Outlook.MailItem)CurSelection[1];
                    this.glbSelection = "";
                    // Unlike the read text, the carriage return comes before each ". ", giving
                    // "From sender: Ann", a carriage return, then ". Subject is : ...".
                    this.glbSelection = this.glbSelection + "From sender: " + this.olMailItem.SenderName + '\r' + ". ";
                    this.glbSelection = this.glbSelection + "Subject is : " + this.olMailItem.Subject + '\r' + ". ";
                    this.glbSelection = this.glbSelection + "Message is : " + this.olMailItem.Body;
                }
                else
                {
                    // The header is built from the original count before i is reset to 1, as in
                    // cmdBbtnRead_Click.
                    for (this.glbSelection = "You have selected " + i + "e-mails. ", i = 1; i <= CurSelection.Count; i++)
                    {
                        if (!(CurSelection[i] is Microsoft.Office.Interop.Outlook.MailItem)) continue;
                        this.olMailItem = (Microsoft.Office.Interop.Outlook.MailItem)CurSelection[i];
                        this.glbSelection = this.glbSelection + "E-Mail Number " + i.ToString() + '\r' + ". ";
                        this.glbSelection = this.glbSelection + "From sender : " + this.olMailItem.SenderName + '\r' + ". ";
                        this.glbSelection = this.glbSelection + "Subject is : " + this.olMailItem.Subject + '\r' + ". ";
                        this.glbSelection = this.glbSelection + "Message is : " + this.olMailItem.Body;
                    }
                }
                // In practice this never fires, because the header text is always present.
                if (this.glbSelection.Length < 1)
                {
                    if (clsPublic.glbLangVersion == 0)
                        System.Windows.Forms.MessageBox.Show("邮件内容为空！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    else
                        System.Windows.Forms.MessageBox.Show("The mail is blank!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    blSuccess = true;
                    return;
                }
                // Any ongoing speech is stopped before rendering to a file, so the shared speaker
                // is not used for two things at once.
                if (CurReadState != olReadState.IsNotReading)
                {
                    // The stop also resets all Read buttons, so no button is left showing Pause
                    // while the speaker renders to a file.
                    this.cmdBbtnStop_Click(this.cmdBbtnStop, ref pBool);
                }
                // The event hooks are made here too, so a Save before any Read still wires the
                // speaker to this instance once.
                if (clsPublic.HadInstantiate)
                {
                    cSpeaker = clsSpeaker.GetInstance();
                    cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                    cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);
                    clsPublic.HadInstantiate = false;
                }
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.RestoreDirectory = true;
                if (clsPublic.glbLangVersion == 0)
                    sfd.Title = "保存音频文件...";
                else
                    sfd.Title = "Audio File Save As...";
                // FilterIndex is 1-based, so index 1 is the MP3 filter and index 2 the WAV filter,
                // which the branch below relies on.
                sfd.Filter = "*.mp3(*.mp3)|*.mp3|*.wav(*.wav)|*.wav";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // The main bar's buttons are locked while rendering. The finally block unlocks
                    // them on every path that reaches the try.
                    cmdBbtnRead.Enabled = false;
                    cmdBbtnStop.Enabled = false;
                    cmdBbtnSave.Enabled = false;
                    cmdBbtnOption.Enabled = false;
                    System.Windows.Forms.Application.DoEvents();
                    string fileType = "";
                    // The chosen filter, not the typed name, decides the format. For example,
                    // "a.wav" typed with the MP3 filter becomes "a.wav.mp3".
                    if (sfd.FilterIndex == 1)
                        fileType = ".mp3";
                    else
                        fileType = ".wav";

                    // A ".wav" is appended unless the name already ends with the chosen extension.
                    // For example, "a.mp3" saved with the WAV filter becomes "a.mp3.wav". Names
                    // shorter than 4 characters make Substring throw, and the outer catch reports
                    // that as a failed save.
                    if (sfd.FileName.Substring(sfd.FileName.Length - 4, 4) != fileType)
                        tOutPutFile = sfd.FileName + fileType;
                    else
                        tOutPutFile = sfd.FileName;

                    System.Windows.Forms.Application.DoEvents();
                    // Top 1 places the progress window at the top of the screen.
                    frmFlash.Top = 1;
                    frmFlash.Show();
                    tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookReader";
                    try
                    {
                        // There is no fallback for an empty voice name here. An empty or unknown
                        // name leaves the speaker's current voice in place.
                        string tVoicename = objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString();
                        cSpeaker.SetVoice(tVoicename);
                    }
                    catch
                    {
                    }
                    tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookRate";
                    try
                    {
                        int tRate = int.Parse(objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString());
                        cSpeaker.SetRate(clsCommon.GetRealSpeed(tRate));
                    }
                    catch
                    {
                    }
                    string tAudioFormat = "";
                    // The value must name a SpeechAudioFormatType member. GetAudioFormatType
                    // parses it ignoring case, and an unknown name throws inside that call, so the
                    // outer catch reports a failed save.
                    tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookOutput";
                    try
                    {
                        tAudioFormat = objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString();
                    }
                    catch
                    {
                        // A missing OutlookOutput value falls back to 16 kHz, 16-bit stereo.
                        tAudioFormat = "SAFT16kHz16BitStereo";
                    }
                    string tfilename = tOutPutFile;
                    // Audio is always rendered to WAV first. For "x.mp3" the intermediate file is
                    // "x.wav", and it is converted and then deleted.
                    if (tOutPutFile.Substring(tOutPutFile.Length - 3, 3).ToUpper() != "WAV")
                    {
                        tfilename = tOutPutFile.Substring(0, tOutPutFile.Length - 4) + ".wav";
                    }
                    // SaveToWav waits until speaking is done, so this handler blocks Outlook's UI
                    // for the whole rendering. It succeeds only if the WAV ends up non-empty.
                    if (cSpeaker.SaveToWav(tfilename, this.glbSelection, cSpeaker.GetAudioFormatType(tAudioFormat)))
                    {
                        blFlag = true;
                        // A WAV target ends here with blFlag true. Only MP3 targets go on to
                        // encoding.
                        if (tOutPutFile.Substring(tOutPutFile.Length - 3, 3).ToUpper() == "MP3")
                        {
                            // A failed MP3 conversion still deletes the intermediate WAV, and the
                            // output is removed again in finally.
                            if (!cSpeaker.WavToMp3(tfilename, tOutPutFile))
                            {
                                blFlag = false;
                            }
                            try
                            {
                                if (System.IO.File.Exists(tfilename))
                                {
                                    System.IO.File.Delete(tfilename);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        blFlag = false;
                    }
                    // The progress window is disposed on both the success and failure paths of an
                    // attempted save.
                    frmFlash.Dispose();
                }
                else
                {
                    // blSuccess here means the dialog was cancelled. It suppresses both the
                    // success and failure messages in finally, and frmFlash is dropped without
                    // ever having been shown.
                    frmFlash = null;
                    blSuccess = true;
                }
            }
            catch
            {
                // Any exception, including a too-short file name or a bad format name, ends as a
                // failure message through finally.
                blFlag = false;
            }
            finally
            {
                // The finally block always re-enables the four explorer buttons, whether saving
                // succeeded, failed, threw or was cancelled.
                if (!blSuccess)
                {
                    if (blFlag)
                    {
                        if (clsPublic.glbLangVersion == 0)
                            System.Windows.Forms.MessageBox.Show("保存成功！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        else
                            System.Windows.Forms.MessageBox.Show("File Saved Successfully!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        if (clsPublic.glbLangVersion == 0)
                            System.Windows.Forms.MessageBox.Show("保存音频文件失败，请重试！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        else
                            System.Windows.Forms.MessageBox.Show("Save audio file failed, please try again!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        try
                        {
                            // On failure the requested output file is removed, which also clears a
                            // partial MP3 left by a failed encoding.
                            if (System.IO.File.Exists(tOutPutFile))
                            {
                                System.IO.File.Delete(tOutPutFile);
                            }
                            frmFlash.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                // The buttons are unlocked even on the early returns for "no mail selected",
                // because those returns run inside the try.
                this.cmdBbtnRead.Enabled = true;
                this.cmdBbtnStop.Enabled = true;
                this.cmdBbtnSave.Enabled = true;
                this.cmdBbtnOption.Enabled = true;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Shows the options window, creating it on first use or after it was closed.
        /// </summary>
        public void cmdBbtnOption_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            // A single options window is reused and is only recreated after it has been closed and
            // disposed.
            if (frmOption == null || frmOption.IsDisposed)
            {
                frmOption = new FrmOption();
            }
            // Top 0 and Normal state bring back a window that was moved or minimized. Show has no
            // effect on one that is already visible.
            frmOption.Top = 0;
            frmOption.Show();
            frmOption.WindowState = System.Windows.Forms.FormWindowState.Normal;
        }

        #endregion

        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            // Bars are removed first while CurApplication is still set, because OnBeginShutdown
            // needs it to reach the active explorer.
            this.OnBeginShutdown(ref custom);

            // Only some fields are cleared here. The other button and bar fields keep their
            // references until the object is collected.
            this.cmdToolBar = null;
            this.cmdBbtnRead = null;
            this.frmOption = null;
            this.applicationObject = null;
            // The handlers are unhooked before the speaker reference is dropped, so the shared
            // speaker cannot call back into a disconnected instance.
            this.cSpeaker.EventHighLightSpokenWord -= new clsSpeaker.HighLightSpokenWord(this.cSpeaker_EventHighLightSpokenWord);
            this.cSpeaker.EventReadEnded -= new clsSpeaker.ReadEnded(this.cSpeaker_EventReadEnded);
            this.cSpeaker = null;
            this.OLInspectors = null;
            this.CurApplication = null;
            //这就是赋值为null等之后再执行的代码，已经把对象的引用关系都清了
            System.GC.Collect();
            GC.WaitForPendingFinalizers();
            // A second collect and wait reclaims what the first round's finalizers released, which
            // frees the COM wrappers that were still holding Outlook objects.
            System.GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Required by IDTExtensibility2. Changes to the host's add-in list need no action here.
        /// </summary>
        public void OnAddInsUpdate(ref System.Array custom) { }

        public void OnBeginShutdown(ref System.Array custom)
        {
            // Only bars named "valmeno" in the active explorer are deleted. This throws if no
            // explorer is open at shutdown.
            foreach (Microsoft.Office.Core.CommandBar t_CmdBar in this.CurApplication.ActiveExplorer().CommandBars)
            {
                if (t_CmdBar.Name == "valmeno")
                {
                    try
                    {
                        // Each delete sits in its own try, so one failing bar does not stop the
                        // loop from going on to the others.
                        t_CmdBar.Delete();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void cSpeaker_EventHighLightSpokenWord(int pPos, int pLength)
        {
        }

        /// <summary>
        /// When speech finishes on its own, the explorer button and every inspector's button return
        /// to "Read".
        /// </summary>
        public void cSpeaker_EventReadEnded()
        {
            try
            {
                // This runs through the message loop after a stream ends on its own. A stream that
                // Stop purged was already relabelled by cmdBbtnStop_Click.
                SetButtonCaption(cmdBbtnRead, "Read");
                foreach (Microsoft.Office.Interop.Outlook.Inspector CurInspector in this.CurApplication.Inspectors)
                {
                    // As in the stop handler, each window's button is found by its Pause caption.
                    // A window whose button already shows Read gets the fallback button instead.
                    SetButtonCaption(GetCurButton(CurInspector, "Pause"), "Read");
                }
            }
            catch
            {
            }
        }

        public void GoBackTwoWord()
        {
        }

        #region "私有方法"

        /// <summary>
        /// 设置按钮标题
        /// </summary>
        /// <param name="pCmdBtn">按钮</param>
        /// <param name="pBtnFunction">按钮功能:Read,Pause,Stop,Save,Option</param>
        private void SetButtonCaption(Microsoft.Office.Core.CommandBarButton pCmdBtn, string pBtnFunction)
        {
            // Fresh Bitmap copies are made from the resources on each call, and only the copy for
            // the current language is used.
            Bitmap pictureCN = null;
            Bitmap pictureEN = null;
            string tCaptionCN = "";
            string tCaptionEN = "";
            string tOnActionCN = "";
            string tOnActionEN = "";
            // The function name is lowercased, so "Pause" and "pause" both match. A null
            // pBtnFunction throws here.
            switch (pBtnFunction.ToLower())
            {
                case "read":
                    pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallPlayCN);
                    pictureEN = new Bitmap(NewToolBar.Properties.Resources.SmallPlayEN);
                    tCaptionCN = "朗读";
                    tOnActionCN = "朗读";
                    tCaptionEN = "Read";
                    tOnActionEN = "Read";
                    break;
                case "pause":
                    pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallPauseCN);
                    pictureEN = new Bitmap(NewToolBar.Properties.Resources.SmallPauseEN);
                    tCaptionCN = "暂停";
                    tOnActionCN = "暂停";
                    tCaptionEN = "Pause";
                    tOnActionEN = "Pause";
                    break;
                case "stop":
                    pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallStopCN);
                    pictureEN = new Bitmap(NewToolBar.Properties.Resources.SmallStopEN);
                    tCaptionCN = "停止";
                    tOnActionCN = "停止";
                    tCaptionEN = "Stop";
                    tOnActionEN = "Stop";
                    break;
                case "save":
                    pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallSaveCN);
                    pictureEN = new Bitmap(NewToolBar.Properties.Resources.SmallSaveEN);
                    tCaptionCN = "保存";
                    tOnActionCN = "保存";
                    tCaptionEN = "Save";
                    tOnActionEN = "Save";
                    break;
                case "option":
                    pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallOptionCN);
                    pictureEN = new Bitmap(NewToolBar.Properties.Resources.SmallOptionEN);
                    tCaptionCN = "选项";
                    tOnActionCN = "选项";
                    tCaptionEN = "Option";
                    tOnActionEN = "Option";
                    break;
                default:
                    break;
            }
            // Language 0 selects the Chinese caption and icon, and any other value selects
            // English. An unknown function leaves empty captions and null bitmaps.
            if (clsPublic.glbLangVersion == 0)
            {
                // A null pCmdBtn throws here. The stop and read-ended handlers call this inside
                // try blocks, and the read handlers do not.
                pCmdBtn.Caption = tCaptionCN;
                // The tooltip is set to the same text as the caption in both languages.
                pCmdBtn.TooltipText = tOnActionCN;
                pCmdBtn.Picture = clsImageConverter.ImageToIPicture(pictureCN);
            }
            else
            {
                pCmdBtn.Caption = tCaptionEN;
                pCmdBtn.TooltipText = tOnActionEN;
                pCmdBtn.Picture = clsImageConverter.ImageToIPicture(pictureEN);
            }
        }

        /// <summary>
        /// 设置保存按钮企用状态
        /// </summary>
        /// <param name="pEnabled">bool值。Ture:可用状态，False:不可用状态</param>
        private void SetButtonEnable(bool pEnabled)
        {
            // Swaps the Save button's icon for its enabled or blank version, clears its tooltip
            // when disabled, and then sets Enabled. Any error is ignored.
            try
            {
                Bitmap pictureCN = null;
                if (pEnabled)
                {
                    if (clsPublic.glbLangVersion == 0)
                    {
                        pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallSaveCN);
                        cmdBbtnSave.TooltipText = "保存";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(pictureCN);
                    }
                    else
                    {
                        pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallSaveEN);
                        cmdBbtnSave.TooltipText = "Save";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(pictureCN);
                    }
                }
                else
                {
                    if (clsPublic.glbLangVersion == 0)
                    {
                        pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallSaveblkCN);
                        cmdBbtnSave.TooltipText = "";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(pictureCN);
                    }
                    else
                    {
                        pictureCN = new Bitmap(NewToolBar.Properties.Resources.SmallSaveblkEN);
                        cmdBbtnSave.TooltipText = "";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(pictureCN);
                    }
                }
                // Enabled is set after the icon, so the button's face already matches its state
                // when it changes.
                cmdBbtnSave.Enabled = pEnabled;
                System.Windows.Forms.Application.DoEvents();
            }
            catch
            {
            }
        }

        #endregion

        #region "邮件窗口工具栏按钮事件"
        #region '文字朗读相关'
        /// <summary>
        /// Reads the open mail window's selection, or its whole body, with the speaker as a toggle.
        /// Changed text restarts the reading.
        /// </summary>
        public void MailBbtnRead_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            if (clsPublic.HadInstantiate)
            {
                cSpeaker = clsSpeaker.GetInstance();
                cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);
                clsPublic.HadInstantiate = false;
            }
            // Speech started from the explorer toolbar is stopped first, so an inspector read
            // never overlaps it.
            if (CurReadState == olReadState.ExplorerReading)
            {
                cmdBbtnStop_Click(cmdBbtnStop, ref pBool);
            }
            // Worked case: paused on text A, the user selects B and clicks. The S_PAUSE pass sees
            // a difference and stops, the next pass finds S_READY, and B is read.
            bool tContinue = true;
            // Loops until a branch sets tContinue to false. When the inspector text differs from
            // the text being spoken, the speech is stopped and the loop runs again. The next pass
            // is expected to find S_READY and start the new text.
            while (tContinue)
            {
                switch (cSpeaker.eState)
                {
                    case SpeakState.S_READY:
                        // The text is rebuilt here on every fresh read, so the value stored by a
                        // previous loop pass is replaced by the current selection.
                        glbSelection = BuildSelection();
                        Type objStype = typeof(WScript.Shell);
                        // Unlike the explorer read, an empty voice name gets no fallback here, so
                        // the current voice stays.
                        Object objShellObj = Activator.CreateInstance(objStype);
                        string tRegPath = "";
                        glbIsBackCursor = false;
                        if (glbIsPaused)
                        {
                            glbIsPaused = false;
                        }
                        tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookReader";
                        try
                        {
                            string tVoiceName = objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString();
                            cSpeaker.SetVoice(tVoiceName);
                        }
                        catch
                        {
                        }
                        tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookRate";
                        try
                        {
                            int tRate = int.Parse(objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString());
                            cSpeaker.SetRate(clsCommon.GetRealSpeed(tRate));
                        }
                        catch
                        {
                        }
                        // The button is found by its current Read caption and relabelled to Pause.
                        // If it is not found on this window's bar, the last sent mail's
                        // MailBbtnRead is used.
                        SetButtonCaption(GetCurButton(this.CurApplication.ActiveInspector(), "Read"), "Pause");
                        // Ownership passes to the inspectors, so a later explorer Read stops this
                        // speech first.
                        CurReadState = olReadState.InspectorReading;
                        cSpeaker.Read(this.glbSelection);
                        tContinue = false;
                        break;
                    case SpeakState.S_PAUSE:
                        string tPausedSelection = BuildSelection();
                        // A different selection or item while paused means this is a new request,
                        // so stop and restart rather than resuming stale text.
                        if (glbSelection != tPausedSelection)
                        {
                            // cmdBbtnStop_Click sets the speaker to S_READY, which is what lets
                            // the loop end on its next pass.
                            cmdBbtnStop_Click(cmdBbtnStop, ref pBool);
                            glbSelection = tPausedSelection;
                        }
                        else
                        {
                            CurReadState = olReadState.InspectorReading;
                            cSpeaker.Resume();
                            glbIsPaused = false;
                            SetButtonCaption(GetCurButton(this.CurApplication.ActiveInspector(), "Read"), "Pause");
                            System.Windows.Forms.Application.DoEvents();
                            tContinue = false;
                        }
                        break;
                    case SpeakState.S_READING:
                        string tReadingSelection = BuildSelection();
                        // The same rule applies while reading. Pressing the button on unchanged
                        // text pauses it, and changed text restarts.
                        if (glbSelection != tReadingSelection)
                        {
                            cmdBbtnStop_Click(cmdBbtnStop, ref pBool);
                            glbSelection = tReadingSelection;
                        }
                        else
                        {
                            CurReadState = olReadState.InspectorReading;
                            cSpeaker.Pause();
                            glbIsPaused = true;
                            // The button currently shows Pause, so it is looked up by that caption
                            // before being switched back to Read.
                            SetButtonCaption(GetCurButton(this.CurApplication.ActiveInspector(), "Pause"), "Read");
                            System.Windows.Forms.Application.DoEvents();
                            tContinue = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The explorer stop is used as is, so stopping from a mail window also resets the main bar
        /// and every open mail window.
        /// </summary>
        public void MailBbtnStop_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            this.cmdBbtnStop_Click(this.cmdBbtnStop, ref pBool);
        }
        #endregion

        #region '文字保存相关'
        /// <summary>
        /// Saves the open mail's selection, or its whole body, as audio. The steps follow
        /// cmdBbtnSave_Click, with a single mail as the source.
        /// </summary>
        public void MailBbtnSave_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            // The cast is outside the try, so the finally block that re-enables buttons runs only
            // for failures after this line.
            MailItem CurMailItem = (MailItem)this.CurApplication.ActiveInspector().CurrentItem;

            Type objStype = typeof(WScript.Shell);
            Object objShellObj = Activator.CreateInstance(objStype);
            string tRegPath = "";
            FrmFlash frmFlash = new FrmFlash();
            bool blFlag = false;
            bool blSuccess = false;
            string tOutPutFile = "";
            try
            {
                // HTML mail is read through mshtml. Word-edited mail goes through clsPublic, and
                // other editors get "" and fall back to the whole body.
                if (CurApplication.ActiveInspector().EditorType == OlEditorType.olEditorHTML)
                {
                    glbSelection = this.GetActiveInspectorSelectedHTML(this.CurApplication);
                }
                else
                {
                    glbSelection = clsPublic.GetActiveInspectorSelectedText();
                }
                if (this.glbSelection.Length == 0)
                {
                    // For example, with nothing selected the text becomes "Message is: " followed
                    // by the full body.
                    this.glbSelection = "Message is: " + CurMailItem.Body;
                }
                // The header is added before the length check, so the check below can never find
                // an empty string.
                this.glbSelection = "From sender: " + CurMailItem.SenderName + '\r' +
                                    ". Subject is: " + CurMailItem.Subject + '\r' + ". " +
                                    glbSelection;
                if (this.glbSelection.Length < 1)
                {
                    if (clsPublic.glbLangVersion == 0)
                        System.Windows.Forms.MessageBox.Show("邮件内容为空！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    else
                        System.Windows.Forms.MessageBox.Show("The mail is blank!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                if (CurReadState != olReadState.IsNotReading)
                {
                    this.cmdBbtnStop_Click(this.cmdBbtnStop, ref pBool);
                }
                if (clsPublic.HadInstantiate)
                {
                    cSpeaker = clsSpeaker.GetInstance();
                    cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                    cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);
                    clsPublic.HadInstantiate = false;
                }
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.RestoreDirectory = true;
                if (clsPublic.glbLangVersion == 0)
                    sfd.Title = "保存音频文件...";
                else
                    sfd.Title = "Audio File Save As...";
                sfd.Filter = "*.mp3(*.mp3)|*.mp3|*.wav(*.wav)|*.wav";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // These are the main window's buttons, the same fields the explorer save
                    // locks. The mail window's own buttons stay enabled.
                    cmdBbtnRead.Enabled = false;
                    cmdBbtnStop.Enabled = false;
                    cmdBbtnSave.Enabled = false;
                    cmdBbtnOption.Enabled = false;
                    System.Windows.Forms.Application.DoEvents();
                    string fileType = "";
                    if (sfd.FilterIndex == 1)
                        fileType = ".mp3";
                    else
                        fileType = ".wav";

                    // A name typed without the extension gets it added: "report" with the MP3
                    // filter becomes "report.mp3", while "report.mp3" stays unchanged.
                    if (sfd.FileName.Substring(sfd.FileName.Length - 4, 4) != fileType)
                        tOutPutFile = sfd.FileName + fileType;
                    else
                        tOutPutFile = sfd.FileName;

                    System.Windows.Forms.Application.DoEvents();
                    frmFlash.Top = 1;
                    frmFlash.Show();
                    //读音
                    tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookReader";
                    try
                    {
                        string tVoiceName = objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString();
                        cSpeaker.SetVoice(tVoiceName);
                    }
                    catch
                    {
                    }
                    tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookRate";
                    try
                    {
                        int tRate = int.Parse(objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString());
                        cSpeaker.SetRate(clsCommon.GetRealSpeed(tRate));
                    }
                    catch
                    {
                    }
                    string tAudioFormat = "";
                    tRegPath = @"HKEY_CURRENT_USER\SOFTWARE\JalriVo\Office\OutlookOutput";
                    try
                    {
                        tAudioFormat = objStype.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShellObj, new object[] { tRegPath }).ToString();
                    }
                    catch
                    {
                        // The fallback format is the same one the explorer save uses.
                        tAudioFormat = "SAFT16kHz16BitStereo";
                    }
                    string tfilename = tOutPutFile;
                    if (tOutPutFile.Substring(tOutPutFile.Length - 3, 3).ToUpper() != "WAV")
                    {
                        tfilename = tOutPutFile.Substring(0, tOutPutFile.Length - 4) + ".wav";
                    }

                    // As in the explorer save, this blocks until the WAV is written and counts as
                    // success only if it is non-empty.
                    if (cSpeaker.SaveToWav(tfilename, this.glbSelection, cSpeaker.GetAudioFormatType(tAudioFormat)))
                    {
                        blFlag = true;
                        if (tOutPutFile.Substring(tOutPutFile.Length - 3, 3).ToUpper() == "MP3")
                        {
                            if (!cSpeaker.WavToMp3(tfilename, tOutPutFile))
                            {
                                blFlag = false;
                            }
                            try
                            {
                                if (System.IO.File.Exists(tfilename))
                                {
                                    System.IO.File.Delete(tfilename);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        blFlag = false;
                    }
                    frmFlash.Dispose();
                }
                else
                {
                    // A cancelled dialog shows no message, and the explorer buttons are re-enabled
                    // in finally even though they were never disabled.
                    frmFlash = null;
                    blSuccess = true;
                }
            }
            catch
            {
                blFlag = false;
            }
            finally
            {
                if (!blSuccess)
                {
                    if (blFlag)
                    {
                        if (clsPublic.glbLangVersion == 0)
                            System.Windows.Forms.MessageBox.Show("保存成功！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        else
                            System.Windows.Forms.MessageBox.Show("File Saved Successfully!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        if (clsPublic.glbLangVersion == 0)
                            System.Windows.Forms.MessageBox.Show("保存音频文件失败，请重试！", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        else
                            System.Windows.Forms.MessageBox.Show("Save audio file failed, please try again!", clsPublic.glbProgramName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        try
                        {
                            if (System.IO.File.Exists(tOutPutFile))
                            {
                                System.IO.File.Delete(tOutPutFile);
                            }
                            frmFlash.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                this.cmdBbtnRead.Enabled = true;
                this.cmdBbtnStop.Enabled = true;
                this.cmdBbtnSave.Enabled = true;
                this.cmdBbtnOption.Enabled = true;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        #endregion

        /// <summary>
        /// Delegates to the explorer handler, so this window shares the single options window.
        /// </summary>
        public void MailBbtnOption_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            this.cmdBbtnOption_Click(this.cmdBbtnOption, ref pBool);
        }

        #endregion

        #region "新建邮件窗口工具栏相关按钮事件"
        public void NewMailBbtnRead_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            System.Windows.Forms.MessageBox.Show("New Read 2!");
        }

        public void NewMailBbtnStop_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            System.Windows.Forms.MessageBox.Show("New Stop 2!");
        }

        public void NewMailBbtnSave_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            System.Windows.Forms.MessageBox.Show("New Save 2!");
        }

        /// <summary>
        /// Same logic as cmdBbtnOption_Click on the shared frmOption, so drafts and the main bar
        /// open the same window.
        /// </summary>
        public void NewMailBbtnOption_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            if (frmOption == null || frmOption.IsDisposed)
            {
                frmOption = new FrmOption();
            }
            frmOption.Top = 0;
            frmOption.Show();
            frmOption.WindowState = System.Windows.Forms.FormWindowState.Normal;
        }
        #endregion

        #region "辅助功能"
        #region '获取选择文字'
        private string GetSelectedText()
        {
            string sWord = "";
            return sWord;
        }

        #endregion

        #region '生成邮件相关信息'
        /// <summary>
        /// Builds the spoken text for the active mail window: the selection, or else the whole
        /// body, with a header in front. Any failure gives "".
        /// </summary>
        private string BuildSelection()
        {
            string wordString = "";
            try
            {
                // A non-mail item in the active window makes this cast throw, and the catch
                // returns "".
                this.olMailItem = (MailItem)this.CurApplication.ActiveInspector().CurrentItem;
                if (this.CurApplication.ActiveInspector().EditorType == OlEditorType.olEditorHTML)
                {
                    wordString = this.GetActiveInspectorSelectedHTML(this.CurApplication);
                }
                else
                {
                    wordString = clsPublic.GetActiveInspectorSelectedText();
                }
                // Whitespace-only selections count as text. Only a length of zero falls back to
                // the body.
                if (wordString.Length == 0)
                {
                    wordString = "Message is: " + this.olMailItem.Body;
                }
                // Version "12.0" gets only the subject as a header, while every other version also
                // gets the sender name first.
                switch (this.CurApplication.Version)
                {
                    case "12.0":
                        wordString = "Subject is: " + this.olMailItem.Subject + ". " + '\r' + wordString;
                        break;
                    default:
                        wordString = "From sender: " + this.olMailItem.SenderName + ". " + '\r' +
                        "Subject is: " + this.olMailItem.Subject + ". " + '\r' + wordString;
                        break;
                }
            }
            catch (System.Exception)
            {
                // Any failure yields an empty string, and the S_PAUSE and S_READING branches of
                // MailBbtnRead_Click treat that as changed text.
                wordString = "";
            }
            return wordString;
        }

        /// <summary>
        /// Returns the text selected in an HTML mail window, or "" for other editors, an empty
        /// selection or any error.
        /// </summary>
        public string GetActiveInspectorSelectedHTML(Microsoft.Office.Interop.Outlook.Application pApp)
        {
            string wordString = "";
            try
            {
                // Non-HTML editors return an empty string. The caller then reads the whole body,
                // or uses clsPublic.GetActiveInspectorSelectedText.
                if (pApp.ActiveInspector().EditorType != OlEditorType.olEditorHTML)
                {
                    return wordString;
                }
                // HTMLEditor is cast to mshtml's HTMLDocument, and a failing cast ends in the
                // catch with "".
                mshtml.HTMLDocument htmlEditor = (mshtml.HTMLDocument)pApp.ActiveInspector().HTMLEditor;
                mshtml.IHTMLSelectionObject selection = htmlEditor.selection;
                // With no selection the range text may be null, and that case keeps the empty
                // result.
                mshtml.IHTMLTxtRange CurRange = (mshtml.IHTMLTxtRange)selection.createRange();
                if (CurRange.text != null)
                {
                    wordString = CurRange.text;
                }
            }
            catch
            {
                wordString = "";
            }
            return wordString;
        }
        #endregion

        #region '获取对应的工具栏按钮'
        /// <summary>
        /// Maps a function name to the button's caption in the current language, finds that button
        /// on the mail window's bar, and otherwise returns the matching Mail* field.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton GetCurButton(Microsoft.Office.Interop.Outlook.Inspector Inspector, string pCaption)
        {
            Microsoft.Office.Core.CommandBarButton pButton = null;
            // Lowercasing lets callers pass "Read" or "Pause" in any case.
            string pBtnFunc = pCaption.ToLower();
            string pToolBarName = "";
            string pBtnCaption = "";
            if (clsPublic.glbLangVersion == 0)
            {
                // This must equal the bar name that OLInspectors_NewInspector gives, or every
                // lookup falls back to the stored fields.
                pToolBarName = "昕辰科技工具条";
                switch (pBtnFunc)
                {
                    case "read":
                        pBtnCaption = "朗读";
                        break;
                    case "pause":
                        pBtnCaption = "暂停";
                        break;
                    case "stop":
                        pBtnCaption = "停止";
                        break;
                    case "save":
                        pBtnCaption = "保存";
                        break;
                    case "option":
                        pBtnCaption = "选项";
                        break;
                    // An unknown function leaves the caption empty. The lookup then fails and the
                    // fallback's default case returns null.
                    default:
                        break;
                }
            }
            else
            {
                pToolBarName = "JalriVoBars";
                switch (pBtnFunc)
                {
                    case "read":
                        pBtnCaption = "Read";
                        break;
                    case "pause":
                        pBtnCaption = "Pause";
                        break;
                    case "stop":
                        pBtnCaption = "Stop";
                        break;
                    case "save":
                        pBtnCaption = "Save";
                        break;
                    case "option":
                        pBtnCaption = "Option";
                        break;
                    default:
                        break;
                }
            }
            try
            {
                // The toolbar is looked up by its language-specific name and the button by its
                // current caption. If either is missing, the lookup falls back to the stored Mail*
                // button fields.
                Microsoft.Office.Core.CommandBar tBar = Inspector.CommandBars[pToolBarName];
                // The lookup uses the caption, so asking for "read" while the button shows "Pause"
                // does not find it on this bar.
                pButton = (Microsoft.Office.Core.CommandBarButton)tBar.Controls[pBtnCaption];
            }
            catch (System.Exception)
            {
                switch (pBtnFunc)
                {
                    case "read":
                        pButton = this.MailBbtnRead;
                        break;
                    case "pause":
                        // The pause and read states share one physical button whose caption
                        // toggles, so both map to MailBbtnRead.
                        pButton = this.MailBbtnRead;
                        break;
                    case "stop":
                        pButton = this.MailBbtnStop;
                        break;
                    case "save":
                        pButton = this.MailBbtnSave;
                        break;
                    case "option":
                        pButton = this.MailBbtnOption;
                        break;
                    default:
                        break;
                }
            }
            // The result is null only for an unknown function or when the fallback field is still
            // null, for example before any sent mail window was opened.
            return pButton;
        }
        #endregion

        #endregion

        /// <summary>
        /// Tracks whether speech is paused. It is set on pause, and cleared on resume, on stop and
        /// when a new read starts.
        /// </summary>
        public static bool glbIsPaused = false;

        /// <summary>
        /// Cleared at the start of each new read.
        /// </summary>
        public static bool glbIsBackCursor = false;

        /// <summary>
        /// clsSpeaker adds this offset to each spoken word's position before raising
        /// EventHighLightSpokenWord.
        /// </summary>
        public static int glbPosition = 0;

        public static int glbSelectStart = 0;

        public static int glbSelectEnd = 0;

        public static string strReadText = "";

        private static int InspectorCount = 0;

        private static int NewMailBoxCount = 0;

    }
}
