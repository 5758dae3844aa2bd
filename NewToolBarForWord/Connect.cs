/*
 * Adds a Word toolbar whose Read/Pause, Stop, Save and Option buttons drive a text-to-speech
 * object. Word calls OnConnection, OnStartupComplete, OnBeginShutdown and OnDisconnection through
 * IDTExtensibility2: startup builds the toolbar and its buttons, and shutdown deletes the toolbar.
 * Read speaks the selection, or the text from the cursor to the end, or the whole document, and
 * switches on the state the speaker reports. Speaker events move Word's selection onto each spoken
 * word and put the cursor back when reading ends. Save renders the same text to a WAV file and can
 * convert it to MP3. Voice, rate and output format come from per-user registry values read through
 * WScript.Shell, and static fields carry the selection span and the pause flag between clicks and
 * events.
 */
#region Using

using System;
using Microsoft.Office;
using Extensibility;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SpeechLib;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.IO.Ports;
using System.Reflection;

#endregion

namespace NewToolBar
{
    /// <summary>
    ///   The object for implementing an Add-in.
    /// </summary>
    /// 
    [GuidAttribute("047C9823-00DE-4FD7-BC21-353A51745DFB"), ProgId("NewToolBarForWord.Connect")]
    public partial class Connect : Object, Extensibility.IDTExtensibility2
    {
        
        /// <summary>
        /// Typed view of the host, used for selections, documents, command bars and Quit. The same
        /// object is also kept untyped in applicationObject for the reflection calls in AddToolbar.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application CurApplication;
        private Microsoft.Office.Core.CommandBar cmdToolBar;
        private Microsoft.Office.Core.CommandBarButton cmdBbtnRead;
        private Microsoft.Office.Core.CommandBarButton cmdBbtnStop;
        private Microsoft.Office.Core.CommandBarButton cmdBbtnSave;
        private Microsoft.Office.Core.CommandBarButton cmdBbtnOption;

        /// <summary>
        /// Untyped host reference that AddToolbar queries by reflection. OnDisconnection clears it.
        /// </summary>
        private object applicationObject;
        private object addInInstance;
        /// <summary>
        /// Created lazily by the Option button and created again once the user has closed and
        /// disposed it.
        /// </summary>
        private FrmOption frmOption = null;
        /// <summary>
        /// Speaker singleton. OnConnection fetches it, but its events are only subscribed in the
        /// Read and Save handlers while clsPublic.HadInstantiate is set.
        /// </summary>
        public clsSpeaker cSpeaker = null;
        /// <summary>
        /// Set when a reading is halted through the Read button while it is reading. The next Read
        /// click then resumes from the current position up to the saved end, and ReadEnded leaves
        /// the cursor where it is.
        /// </summary>
        public static bool glbIsPaused = false;
        /// <summary>
        /// True when Read had no real selection and extended it to the document end. When the
        /// reading finishes, ReadEnded then collapses the cursor back to the starting offset
        /// instead of reselecting the span.
        /// </summary>
        public static bool glbIsBackCursor = false;
        /// <summary>
        /// Document offset of the first spoken character, recorded just before each fresh Read
        /// call.
        /// </summary>
        public static int glbPosition = 0;
        /// <summary>
        /// Start and end of the span being read. They are saved only when a reading starts fresh,
        /// so a resume after a pause still ends at the original end, and ReadEnded restores from
        /// them.
        /// </summary>
        public static int glbSelectStart = 0;
        public static int glbSelectEnd = 0;

        public Connect()
        {
        }

        /// <summary>
        /// Word hands in itself and the add-in object. Loaded after Word's start, the toolbar is
        /// built at once; at Word's start it waits for OnStartupComplete.
        /// </summary>
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            // Word hands in the same host object twice here: once kept as object for late-bound
            // calls, once cast to the Word interface.
            applicationObject = application;
            addInInstance = addInInst;
            CurApplication = (Microsoft.Office.Interop.Word.Application)application;
            cSpeaker = clsSpeaker.GetInstance();
            // Any connect mode other than startup means Word is already running and will not raise
            // OnStartupComplete, so it is called directly.
            if (connectMode != Extensibility.ext_ConnectMode.ext_cm_Startup)
            {
                OnStartupComplete(ref custom);
            }
        }

        /// <summary>
        /// The toolbar carries the name OnBeginShutdown deletes. Each button's tag is its English
        /// function, whatever the caption's language.
        /// </summary>
        public void OnStartupComplete(ref Array custom)
        {
            // Language version 0 selects the Chinese captions and icons. Any other value selects
            // English.
            bool blnCN = clsPublic.glbLangVersion == 0;
            // Passed to each button as OnAction. The "!<ProgId>" form tells Office to route the
            // click to this COM add-in.
            string strOnAction = "!<NewToolBarForWord.Connect>";
            cmdToolBar = AddToolbar("昕辰科技");
            cmdBbtnRead = AddButton(cmdToolBar, blnCN ? "朗读" : "Read", "Read", strOnAction, 0, blnCN ? Properties.Resources.SmallPlayCN : Properties.Resources.SmallPlayEN, new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(cmdBbtnRead_Click));
            cmdBbtnStop = AddButton(cmdToolBar, blnCN ? "停止" : "Stop", "Stop", strOnAction, 0, blnCN ? Properties.Resources.SmallStopCN : Properties.Resources.SmallStopEN, new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(cmdBbtnStop_Click));
            cmdBbtnSave = AddButton(cmdToolBar, blnCN ? "保存" : "Save", "Save", strOnAction, 0, blnCN ? Properties.Resources.SmallSaveCN : Properties.Resources.SmallSaveEN, new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(cmdBbtnSave_Click));
            cmdBbtnOption = AddButton(cmdToolBar, blnCN ? "选项" : "Option", "Option", strOnAction, 0, blnCN ? Properties.Resources.SmallOptionCN : Properties.Resources.SmallOptionEN, new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(cmdBbtnOption_Click));
        }


        /// <summary>
        /// Returns null if the command bars can't be reached or the bar can't be added. The
        /// AddButton calls that follow then fail inside their own catch blocks and also return
        /// null.
        /// </summary>
        private Microsoft.Office.Core.CommandBar AddToolbar(string pToolbarName)
        {
            Microsoft.Office.Core.CommandBar newToolbar = null;

            Microsoft.Office.Core.CommandBars oCommandBars = null;
            try
            {
                Type applicationObjectType = applicationObject.GetType();

                try
                {
                    // The CommandBars property is read by late binding, so the same code can run
                    // against any host object that exposes it.
                    oCommandBars = (Microsoft.Office.Core.CommandBars)applicationObjectType.InvokeMember("CommandBars", BindingFlags.GetProperty, null, applicationObject, null);
                }

                catch (Exception er)
                {
                    // Fallback for a host whose application object throws on CommandBars: its
                    // command bars are read from the object its ActiveExplorer property returns.
                    object explorer = applicationObjectType.InvokeMember("ActiveExplorer", BindingFlags.GetProperty, null, applicationObject, null);

                    applicationObjectType = explorer.GetType();

                    oCommandBars = (Microsoft.Office.Core.CommandBars)applicationObjectType.InvokeMember("CommandBars", BindingFlags.GetProperty, null, explorer, null);
                }
                
                object paramTemporary = Missing.Value;
                // The final true marks the bar as temporary, so Office does not keep it after the
                // host closes. OnBeginShutdown still deletes it by name.
                newToolbar = oCommandBars.Add(pToolbarName, Microsoft.Office.Core.MsoBarPosition.msoBarTop,paramTemporary, true);
                newToolbar.Visible = true;
                return newToolbar;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Adds a plain button with a built-in face id, caption, tag and click handler. Any failure
        /// in Office returns null.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton MakeNewButton(Microsoft.Office.Core.CommandBar pCommandBar, string pCaption, string pTag, int pFaceID, Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
        {
            object oMissing = Missing.Value;
            Microsoft.Office.Core.CommandBarButton btnCmd;
            try
            {
                btnCmd = (Microsoft.Office.Core.CommandBarButton)pCommandBar.Controls.Add(
                    Microsoft.Office.Core.MsoControlType.msoControlButton,
                                                                     oMissing, oMissing, oMissing, oMissing);
                btnCmd.Caption = pCaption;
                btnCmd.Tag = pTag;
                btnCmd.FaceId = pFaceID;
                btnCmd.Click += pClickEventHandler;
                return btnCmd;
            }
            catch (Exception er)
            {
                return null;
            }
        }

        /// <summary>
        /// Variant that works on the cmdToolBar field. It uses the caption as tag and tooltip, and
        /// sets the icon by putting the bitmap on the clipboard and calling PasteFace, so it
        /// overwrites the user's clipboard.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton AddButton(string pCaption, int pFaceID, Bitmap pBitmap, Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
        {
            object oMissing = Missing.Value;
            Microsoft.Office.Core.CommandBarButton btnCmd;
            try
            {
                try
                {
                    // If the indexer throws for this caption, the inner catch adds a new button
                    // instead.
                    btnCmd = (Microsoft.Office.Core.CommandBarButton)cmdToolBar.Controls[pCaption];
                }
                catch
                {
                    btnCmd = (Microsoft.Office.Core.CommandBarButton)cmdToolBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, oMissing, oMissing, oMissing, oMissing);
                }
                btnCmd.Caption = pCaption;
                btnCmd.Tag = pCaption;
                btnCmd.OnAction = "!<NewToolBarForWord.Connect>";
                btnCmd.TooltipText = pCaption;
                Clipboard.SetImage(pBitmap);
                btnCmd.PasteFace();
                btnCmd.Click += pClickEventHandler;
                return btnCmd;
            }
            catch (Exception er)
            {
                MessageBox.Show("Error adding button: " + pCaption, "Error");
                return null;
            }
        }


        /// <summary>
        /// The variant OnStartupComplete uses. It reuses a control the indexer returns for the tag,
        /// or adds a new button when the lookup throws. It then sets the style to icon plus
        /// caption, the texts and the action, and sets the icon as an IPicture without touching the
        /// clipboard. On any failure it returns null.
        /// </summary>
        private Microsoft.Office.Core.CommandBarButton AddButton(Microsoft.Office.Core.CommandBar pToolBar, string pCaption, string pTag, string pOnAction, int pFaceID, Bitmap pBitmap, Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
        {

            object oMissing = Missing.Value;
            Microsoft.Office.Core.CommandBarButton btnCmd;

            try
            {
                try
                {
                    btnCmd = (Microsoft.Office.Core.CommandBarButton)pToolBar.Controls[pTag];
                }
                catch
                {
                    btnCmd = (Microsoft.Office.Core.CommandBarButton)pToolBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, oMissing, oMissing, oMissing, oMissing);
                }

                btnCmd.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndCaption;

                btnCmd.Caption = pCaption;
                btnCmd.Tag = pTag;
                btnCmd.OnAction = pOnAction;
                btnCmd.TooltipText = pCaption;

                // CommandBarButton.Picture takes an OLE IPicture, so the GDI+ bitmap is converted
                // first.
                btnCmd.Picture = clsImageConverter.ImageToIPicture(pBitmap);

                // The handler is attached with +=, so it is added again every time this method
                // runs against the same button object.
                btnCmd.Click += pClickEventHandler;
                return btnCmd;
            }

            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Handles all three states on one button. Ready starts a reading and changes the caption
        /// to Pause. Paused resumes with fresh voice and rate settings. Reading halts through Stop,
        /// sets glbIsPaused and puts the caption back to Read.
        /// </summary>
        public void cmdBbtnRead_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {   
            // While the shared flag is set, this takes the speaker instance, subscribes both event
            // handlers and clears the flag. Subscription happens once per flag set, whichever of
            // Read or Save runs first.
            if (clsPublic.HadInstantiate)
            {
                cSpeaker = clsSpeaker.GetInstance();
                cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);
                clsPublic.HadInstantiate = false;
            }

            // WScript.Shell is created by reflection, and its RegRead is later called late-bound,
            // to read the add-in's per-user registry values.
            Type objType = typeof(WScript.Shell);
            object objShell = Activator.CreateInstance(objType);
            string strKey = "";

            switch (cSpeaker.eState)
            {
                case SpeakState.S_READY:
                    // A selection text of length 0 or 1 counts as no selection, because a
                    // collapsed cursor can still report one character.
                    if (CurApplication.Selection.Text.Length <= 1)
                    {
                        if (glbIsPaused)
                        {
                            // Resuming after a pause reads from the current selection start, which
                            // the highlight event has moved to the last spoken word, up to the end
                            // saved when the reading began.
                            CurApplication.Selection.SetRange(CurApplication.Selection.Start, glbSelectEnd);
                        }
                        else
                        {
                            // With no selection, reading runs from the cursor to the end of the
                            // document. Setting glbIsBackCursor makes ReadEnded return the cursor
                            // to this start afterwards.
                            CurApplication.Selection.SetRange(CurApplication.Selection.Start, CurApplication.ActiveDocument.Content.End);
                            glbIsBackCursor = true;
                        }

                        // Still nothing to read, as when the cursor sits at the very end of the
                        // document, so the whole story is selected instead. glbIsBackCursor stays
                        // true in that case.
                        if (CurApplication.Selection.Text.Length <= 1)
                        {
                            CurApplication.Selection.WholeStory();
                        }

                    }
                    else
                    {
                        glbIsBackCursor = false;
                    }
                    // The span is recorded only for a fresh reading. A resumed one keeps the span
                    // from the first Read and just clears the pause flag.
                    if (!glbIsPaused)
                    {
                        glbSelectStart = CurApplication.Selection.Start;
                        glbSelectEnd = CurApplication.Selection.End;
                    }
                    else
                    {
                        glbIsPaused = false;
                    }

                    strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\WordReader";
                    try
                    {
                        // RegRead throws when the value is missing, which jumps to the empty catch
                        // and leaves the speaker's current voice unchanged. The fallback below
                        // runs only when the value exists but is empty.
                        string strVoiceName = objType.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShell,
                            new object[1] { strKey }).ToString();
                        if (strVoiceName == "")
                        {
                            string strCandidate = "";
                            SpeechLib.SpVoice voice = new SpeechLib.SpVoiceClass();
                            // Chinese mode walks clsPublic.glbVoice in order, maps each entry
                            // through GetVoiceEN, and picks the first one whose name matches an
                            // installed SAPI voice token. Setting i to the array length ends the
                            // outer loop once break leaves the inner one.
                            if (clsPublic.glbLangVersion == 0)
                            {
                                for (int i = 0; i < clsPublic.glbVoice.Length; i++)
                                {
                                    strCandidate = clsPublic.GetVoiceEN(clsPublic.glbVoice[i]);
                                    foreach (SpeechLib.ISpeechObjectToken token in voice.GetVoices("", ""))
                                    {
                                        if (strCandidate == token.GetAttribute("Name").ToString())
                                        {
                                            strVoiceName = strCandidate;
                                            i = clsPublic.glbVoice.Length;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The English build takes the first installed voice. Item(0)
                                // throws if there are none, and the catch then skips SetVoice.
                                strVoiceName = voice.GetVoices("", "").Item(0).GetAttribute("Name").ToString();
                            }
                        }
                        cSpeaker.SetVoice(strVoiceName);
                    }
                    catch (Exception er)
                    {
                    }

                    strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\WordRate";
                    try
                    {
                        // The rate is stored as an integer string and mapped through
                        // clsCommon.GetRealSpeed. A missing or non-numeric value throws and leaves
                        // the current rate in place.
                        int i = int.Parse(
                            objType.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShell, 
                            new object[1] { strKey }).ToString()
                            );
                        cSpeaker.SetRate(clsCommon.GetRealSpeed(i));
                    }
                    catch (Exception er)
                    {
                    }

                    // Saved before Read so the start of the spoken text is available as a document
                    // offset in shared state.
                    glbPosition = CurApplication.Selection.Start;
                    cSpeaker.Read(CurApplication.Selection.Text);
                    SetButtonCaption(cmdBbtnRead, "Pause");
                    
                    break;
                case SpeakState.S_PAUSE:

                    // Resuming reads voice and rate again with the same fallbacks as a fresh
                    // start, so changes made in the options form in the meantime take effect.
                    strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\WordReader";
                    try
                    {
                        string strVoiceName = objType.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShell, 
                            new object[1] { strKey }).ToString();
                        if (strVoiceName == "")
                        {
                            string strCandidate = "";
                            SpeechLib.SpVoice voice = new SpeechLib.SpVoiceClass();
                            if (clsPublic.glbLangVersion == 0)
                            {
                                for (int i = 0; i < clsPublic.glbVoice.Length; i++)
                                {
                                    strCandidate = clsPublic.GetVoiceEN(clsPublic.glbVoice[i]);
                                    foreach (SpeechLib.ISpeechObjectToken token in voice.GetVoices("", ""))
                                    {
                                        if (strCandidate == token.GetAttribute("Name").ToString())
                                        {
                                            strVoiceName = strCandidate;
                                            i = clsPublic.glbVoice.Length;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                strVoiceName = voice.GetVoices("", "").Item(0).GetAttribute("Name").ToString();
                            }
                        }
                        cSpeaker.SetVoice(strVoiceName);
                    }
                    catch { }

                    strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\WordRate";
                    try
                    {
                        int i = 
                            int.Parse(objType.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShell, 
                            new object[1] { strKey }).ToString()
                            );
                        cSpeaker.SetRate(clsCommon.GetRealSpeed(i));
                    }
                    catch { }

                    // DoEvents after updating the caption lets Word repaint the toolbar before
                    // control returns to the click dispatcher.
                    cSpeaker.Resume();
                    glbIsPaused = false;
                    SetButtonCaption(cmdBbtnRead, "Pause");
                    Application.DoEvents();
                    break;
                case SpeakState.S_READING:
                    // Pausing uses Stop and not a real pause. The resume path in S_READY rebuilds
                    // the range from the highlighted position up to glbSelectEnd.
                    cSpeaker.Stop();
                    glbIsPaused = true;
                    SetButtonCaption(cmdBbtnRead, "Read");
                    Application.DoEvents();
                    break;
            }
        }

        /// <summary>
        /// Clears the pause flag so the next Read starts fresh instead of resuming. Any exception,
        /// including a null speaker, is swallowed.
        /// </summary>
        public void cmdBbtnStop_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            try
            {
                cSpeaker.Stop();
                glbIsPaused = false;
            }
            catch { }
        }

        /// <summary>
        /// Renders the selection, or text up to the document end, or the whole document, to an
        /// audio file. A WAV is synthesized first and, for MP3, converted and then deleted. Success
        /// or failure is reported in the chosen language. All four buttons are disabled during the
        /// work and re-enabled in finally on every path, including cancel.
        /// </summary>
        public void cmdBbtnSave_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            if (clsPublic.HadInstantiate)
            {
                cSpeaker = clsSpeaker.GetInstance();
                cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);
                clsPublic.HadInstantiate = false;
            }

            FrmFlash frmFlash = new FrmFlash();
            bool blnSaveSuccessed = false;
            bool blnCancel = false;
            string strSavePath = "";

            try
            {
                SaveFileDialog objSave = new SaveFileDialog();
                objSave.RestoreDirectory = true;
                if (clsPublic.glbLangVersion == 0)
                {
                    objSave.Title = "保存音频文件...";
                }
                else
                {
                    objSave.Title = "Audio File Save As...";
                }
                // FilterIndex is 1-based, so index 1 is MP3 and 2 is WAV. The suffix logic below
                // relies on this order.
                objSave.Filter = "*.mp3(*.mp3)|*.mp3|*.wav(*.wav)|*.wav";
                if (objSave.ShowDialog() == DialogResult.OK)
                {

                    bool blnTemp = false;

                    //If no selected text, select all text
                    if (CurApplication.Selection.Text.Length <= 1)
                    {
                        CurApplication.Selection.SetRange(CurApplication.Selection.Start, CurApplication.ActiveDocument.Content.End);
                        if (CurApplication.Selection.Text.Length <= 1)
                        {
                            CurApplication.Selection.WholeStory();
                        }
                    }
                    // Save never asks for the cursor to be sent back. ReadEnded reselects the
                    // saved span if the speaker raises it after this.
                    glbIsBackCursor = false;
                    glbSelectStart = CurApplication.Selection.Start;
                    glbSelectEnd = CurApplication.Selection.End;

                    string strTemp = CurApplication.Selection.Text;

                    // Halts any ongoing reading through the Stop handler before the speaker is
                    // reused for synthesis. blnTemp only satisfies the ref parameter.
                    cmdBbtnStop_Click(cmdBbtnStop, ref blnTemp);

                    Application.DoEvents();

                    cmdBbtnRead.Enabled = false;
                    cmdBbtnStop.Enabled = false;
                    cmdBbtnSave.Enabled = false;
                    cmdBbtnOption.Enabled = false;
                    Application.DoEvents();

                    string _suffix = "";
                    if (objSave.FilterIndex == 1) _suffix = ".mp3"; else _suffix = ".wav";
                    // Compares the last four characters case-sensitively. For example, "talk" with
                    // the MP3 filter becomes "talk.mp3", while "talk.mp3" is kept as it is.
                    if (objSave.FileName.Substring(objSave.FileName.Length - 4, 4) != _suffix)
                        strSavePath = objSave.FileName + _suffix; else strSavePath = objSave.FileName;

                    Application.DoEvents();

                    // The splash form is shown near the top of the screen while synthesis runs. It
                    // is disposed on success, or in the finally block on failure.
                    frmFlash.Top = 1;
                    frmFlash.Show();

                    Type objType = typeof(WScript.Shell);
                    object objShell = Activator.CreateInstance(objType);

                    //Set voice
                    string _key = "";

                    // Unlike Read, Save has no fallback for an empty voice value. The empty string
                    // goes straight to SetVoice, and a missing value leaves the voice unchanged.
                    _key = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\WordReader";
                    try
                    {
                        string strVoiceName = objType.InvokeMember("RegRead",
                            BindingFlags.InvokeMethod,
                            null, objShell, new object[1] { _key }).ToString();
                        cSpeaker.SetVoice(strVoiceName);
                    }
                    catch
                    {
                    }

                    _key = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\WordRate";
                    try
                    {
                        int i = int.Parse(
                            objType.InvokeMember("RegRead", BindingFlags.InvokeMethod, null, objShell, 
                            new object[1] { _key }).ToString()
                            );
                        cSpeaker.SetRate(clsCommon.GetRealSpeed(i));
                    }
                    catch
                    {
                    }

                    string strAudioFormatString = "";
                    _key = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\WordOutput";
                    try
                    {
                        strAudioFormatString = objType.InvokeMember("RegRead",
                                        BindingFlags.InvokeMethod,
                                        null, objShell, new object[1] { _key }).ToString();
                    }
                    catch
                    {
                        // A missing output-format value falls back to this SAPI format name, which
                        // GetAudioFormatType turns into the format used for the WAV.
                        strAudioFormatString = "SAFT16kHz16BitStereo";
                    }

                    string strAudioPath = strSavePath;
                    // Synthesis always writes WAV. For any other extension, the last four
                    // characters are replaced, so "talk.mp3" gives an intermediate "talk.wav" in
                    // the same folder.
                    if (strSavePath.Substring(strSavePath.Length - 3, 3).ToUpper() != "WAV")
                    {
                        strAudioPath = strSavePath.Substring(0, strSavePath.Length - 4) + ".wav";
                    }
                    if (cSpeaker.SaveToWav(strAudioPath, strTemp, cSpeaker.GetAudioFormatType(strAudioFormatString)))
                    {
                        blnSaveSuccessed = true;
                        // Only an MP3 target is converted. The overall result then depends on
                        // WavToMp3, and the intermediate WAV is deleted whether or not the
                        // conversion worked.
                        if (strSavePath.Substring(strSavePath.Length - 3, 3).ToUpper() == "MP3")
                        {
                            if (cSpeaker.WavToMp3(strAudioPath, strSavePath))
                            {
                                blnSaveSuccessed = true;
                            }
                            else
                            {
                                blnSaveSuccessed = false;
                            }
                            try
                            {
                                if (File.Exists(strAudioPath))
                                {
                                    File.Delete(strAudioPath);
                                }
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        blnSaveSuccessed = false;
                    }
                    frmFlash.Dispose();
                }
                else
                {
                    // Cancelling returns from inside try. finally still runs, but blnCancel
                    // suppresses the message box, and the buttons are re-enabled as on every other
                    // path.
                    frmFlash = null;
                    blnCancel = true;
                    return;
                }
            }
            catch
            {
                blnSaveSuccessed = false;
            }
            finally
            {
                // On failure the partly written target file is removed, so no incomplete audio
                // file stays behind.
                if (!blnCancel)
                {
                    if (blnSaveSuccessed)
                    {
                        if (clsPublic.glbLangVersion == 0)
                        {
                            MessageBox.Show("保存成功！", clsPublic.glbProgramName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBox.Show("File Saved Successfully!", clsPublic.glbProgramName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        if (clsPublic.glbLangVersion == 0)
                        {
                            MessageBox.Show("保存音频文件失败，请重试！", clsPublic.glbProgramName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBox.Show("Save audio file failed, please try again!", clsPublic.glbProgramName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        try
                        {
                            if (System.IO.File.Exists(strSavePath))
                            {
                                System.IO.File.Delete(strSavePath);
                            }
                            frmFlash.Dispose();
                        }
                        catch { }
                    }
                }
                // Runs on success, failure, exception and cancel, so the toolbar is never left
                // disabled.
                cmdBbtnRead.Enabled = true;
                cmdBbtnStop.Enabled = true;
                cmdBbtnSave.Enabled = true;
                cmdBbtnOption.Enabled = true;
                Application.DoEvents();
            }
        }

        public void cmdBbtnOption_Click(Microsoft.Office.Core.CommandBarButton pCommandBarButton, ref bool pBool)
        {
            // A closed form is disposed, so IsDisposed decides whether a new instance is needed.
            if (frmOption == null || frmOption.IsDisposed)
            {
                frmOption = new FrmOption();
            }
            frmOption.Top = 0;
            frmOption.Show();
            // Setting Normal after Show restores a form the user left minimized.
            frmOption.WindowState = FormWindowState.Normal;
        }
        
        /// <summary>
        /// Deletes the toolbar, unhooks the speaker events, quits Word on host shutdown and drops
        /// every COM reference before forcing collection. cSpeaker must not be null here, or the
        /// unsubscription throws.
        /// </summary>
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
        {
            OnBeginShutdown(ref custom);
            cmdToolBar = null;
            cmdBbtnRead = null;
            frmOption = null;
            applicationObject = null;

            // Unsubscribing with a new delegate works because delegate equality compares target
            // and method.
            cSpeaker.EventHighLightSpokenWord -= new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
            cSpeaker.EventReadEnded -= new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);
            cSpeaker = null;

            Object paramMissing = Missing.Value;

            // Word is quit only when it is shutting down; an add-in the user unloads leaves it
            // running.
            if (disconnectMode == Extensibility.ext_DisconnectMode.ext_dm_HostShutdown)
                CurApplication.Quit(ref paramMissing, ref paramMissing, ref paramMissing);

            // After the references are cleared, two collect-and-wait rounds let the runtime
            // finalize the COM wrappers. The second round catches objects that the first round's
            // finalizers released.
            CurApplication = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>
        /// Deletes every command bar that has the toolbar's name, including copies left by earlier
        /// sessions. Errors from Delete are ignored so that one bar can't stop the loop.
        /// </summary>
        public void OnBeginShutdown(ref Array custom)
        {
             foreach (Microsoft.Office.Core.CommandBar cmdBar in CurApplication.CommandBars)
             {
                 if (cmdBar.Name == "昕辰科技")
                 {
                     try
                     {
                         cmdBar.Delete();
                     }
                     catch { }
                 }
             }
        }

        /// <summary>
        /// Treats pPos as an absolute document offset and pLength as a character count. For
        /// example, pPos 120 and pLength 5 select 120 to 125. Failures, such as an offset past the
        /// document end, are ignored.
        /// </summary>
        public void cSpeaker_EventHighLightSpokenWord(int pPos, int pLength)
        {
                try
                {
                    CurApplication.Selection.Start = pPos;
                    CurApplication.Selection.End = pLength + pPos;
                }
                catch{}
        }

        /// <summary>
        /// Runs when the speaker finishes. It resets the Read caption, collapses the selection to
        /// its end if the reading was paused, and calls GoBackTwoWord on the two OS names checked.
        /// If not paused, it either returns the cursor to glbSelectStart or reselects the original
        /// span. Any exception stops the remaining steps silently.
        /// </summary>
        public void cSpeaker_EventReadEnded()
        {
            try
            {
                SetButtonCaption(cmdBbtnRead, "Read");

                if (glbIsPaused)
                {
                    CurApplication.Selection.Start = CurApplication.Selection.End;
                }

                string strOSName = clsPublic.GetOSName();
                if (strOSName == "Vista" || strOSName == "Windows 7")
                {
                    GoBackTwoWord();
                }

                if (!glbIsPaused)
                {
                    if (glbIsBackCursor)
                    {
                        CurApplication.Selection.Start = glbSelectStart;
                        CurApplication.Selection.End = CurApplication.Selection.Start;
                    }
                    else
                    {
                        CurApplication.Selection.SetRange(glbSelectStart, glbSelectEnd);
                    }
                    
                }
            }
            catch { }
        }

        /// <summary>
        /// Moves the cursor back two words from the current selection start, unless
        /// clsPublic.SymbolIsIncluded returns true for the selection's first character. It reads
        /// the text from offset 0 to the old start and scans it backwards for spaces.
        /// </summary>
        public void GoBackTwoWord()
        {
            // char.Parse on a one-character substring just takes that character. An empty
            // selection text makes Substring throw, and the caller's catch absorbs it.
            char firstChar = char.Parse(CurApplication.Selection.Text.Substring(0, 1));
            if (!clsPublic.SymbolIsIncluded(firstChar))
            {
                int i = 2;
                CurApplication.Selection.End = CurApplication.Selection.Start;
                int oldStart = CurApplication.Selection.Start;
                // Extending the start to 0 makes Selection.Text return everything before the
                // cursor, which the scan below searches.
                CurApplication.Selection.Start = 0;
                string strBefore = CurApplication.Selection.Text;

                if (strBefore != "")
                {
                    // The do-while increments before each check, so the first character tested is
                    // at Length - 3. With "the quick brown" and the cursor at 15, the first scan
                    // stops at i = 6, the space at index 9.
                    do
                    {
                        i = i + 1;
                    }
                    while (strBefore.Substring(strBefore.Length - i, 1) != " ");
                    // Steps over the space just found so the second scan looks for the next space
                    // further left. In the example, i becomes 7, the second scan stops at i = 12
                    // (the space at index 3), and the cursor lands at 15 - 12 = 3.
                    i = i + 1; //Move one step left in order to select two words
                    do
                    {
                        i = i + 1;
                    }
                    while (strBefore.Substring(strBefore.Length - i, 1) != " ");

                    // If the text has fewer spaces than the scan needs, Substring gets a negative
                    // index and throws before this point. The exception reaches the catch in
                    // cSpeaker_EventReadEnded.
                    CurApplication.Selection.Start = oldStart - i;
                    CurApplication.Selection.End = CurApplication.Selection.Start;
                                        
                }
            }
        }

        /// <summary>
        /// Maps a function name, compared in lower case, to Chinese and English captions, tooltips
        /// and icons. It then applies the set for the current language to cmdBbtnRead, whatever
        /// button is passed in.
        /// </summary>
        private void SetButtonCaption(Microsoft.Office.Core.CommandBarButton pCmdBtn, string pBtnFunction)
        {
            Bitmap cnImg = null;
            Bitmap enImg = null;
            string cnCaption = "";
            string enCaption = "";
            string cnTooltip = "";
            string enTooltip = "";

            switch (pBtnFunction.ToLower())
            {
                case "read":
                    cnImg = new Bitmap(Properties.Resources.SmallPlayCN);
                    enImg = new Bitmap(Properties.Resources.SmallPlayEN);
                    cnCaption = "朗读";
                    cnTooltip = "朗读";
                    enCaption = "Read";
                    enTooltip = "Read";
                    break;
                case "pause":
                    cnImg = new Bitmap(Properties.Resources.SmallPauseCN);
                    enImg = new Bitmap(Properties.Resources.SmallPauseEN);
                    cnCaption = "暂停";
                    cnTooltip = "暂停";
                    enCaption = "Pause";
                    enTooltip = "Pause";
                    break;
                case "stop":
                    cnImg = new Bitmap(Properties.Resources.SmallStopCN);
                    enImg = new Bitmap(Properties.Resources.SmallStopEN);
                    cnCaption = "停止";
                    cnTooltip = "停止";
                    enCaption = "Stop";
                    enTooltip = "Stop";
                    break;
                case "save":
                    cnImg = new Bitmap(Properties.Resources.SmallSaveCN);
                    enImg = new Bitmap(Properties.Resources.SmallSaveEN);
                    cnCaption = "保存";
                    cnTooltip = "保存";
                    enCaption = "Save";
                    enTooltip = "Save";
                    break;
                case "option":
                    cnImg = new Bitmap(Properties.Resources.SmallOptionCN);
                    enImg = new Bitmap(Properties.Resources.SmallOptionEN);
                    cnCaption = "选项";
                    cnTooltip = "选项";
                    enCaption = "Option";
                    enTooltip = "Option";
                    break;
            }
            // Only the chosen language's bitmap is converted to an IPicture. The other bitmap is
            // built but never used.
            if (clsPublic.glbLangVersion == 0)
            {
                cmdBbtnRead.Caption = cnCaption;
                cmdBbtnRead.TooltipText = cnTooltip;
                cmdBbtnRead.Picture = clsImageConverter.ImageToIPicture(cnImg);
            }
            else
            {
                cmdBbtnRead.Caption = enCaption;
                cmdBbtnRead.TooltipText = enTooltip;
                cmdBbtnRead.Picture = clsImageConverter.ImageToIPicture(enImg);
            }
        }

        /// <summary>
        /// Switches the Save button between its normal icon and tooltip and its greyed icon with an
        /// empty tooltip, in the current language, and sets Enabled to match. Errors are ignored.
        /// </summary>
        private void SetButtonEnable(bool pEnabled)
        {
            try
            {
                Bitmap objBitmap = null;
                if (pEnabled)
                {
                    if (clsPublic.glbLangVersion == 0)
                    {
                        objBitmap = new Bitmap(Properties.Resources.SmallSaveCN);
                        cmdBbtnSave.TooltipText = "保存";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(objBitmap);
                    }
                    else
                    {
                        objBitmap = new Bitmap(Properties.Resources.SmallSaveEN);
                        cmdBbtnSave.TooltipText = "Save";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(objBitmap);
                    }
                }
                else
                {
                    if (clsPublic.glbLangVersion == 0)
                    {
                        objBitmap = new Bitmap(Properties.Resources.SmallSaveblkCN);
                        cmdBbtnSave.TooltipText = "";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(objBitmap);
                    }
                    else
                    {
                        objBitmap = new Bitmap(Properties.Resources.SmallSaveblkEN);
                        cmdBbtnSave.TooltipText = "";
                        cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(objBitmap);
                    }
                }
                // Enabled is set after the icon change, and DoEvents lets the toolbar repaint at
                // once.
                cmdBbtnSave.Enabled = pEnabled;
                Application.DoEvents();
            }
            catch { }
        }
    }
}
