// The Office host's part for the add-ins, as a short program: it opens a document in a host
// stand-in, loads the add-in by its ProgId and connects it, then clicks the toolbar's buttons
// named on the command line and prints what a user would see.
//
//   Host.exe word FILE.txt [BUTTON ...]
//   Host.exe powerpoint FILE.txt [BUTTON ...]
//   Host.exe outlook FILE.txt [BUTTON ...]
//
// A BUTTON is a button's function (Read, Stop, Save, Option). Save=PATH answers the save
// dialog with PATH (Save= cancels it); a number lets the message loop run that many
// milliseconds; sel=... selects first: in Word sel=START,END, in PowerPoint sel=none,
// sel=slide:N, sel=shapes:N:I,J (shapes I and J of slide N) or sel=text:N:I:START,LENGTH
// (characters of shape I, START counted from 1), in Outlook sel=I,J (mails in the explorer),
// open=I, open=word:I or open=new (a mail window) and text=WORDS (selected in it), whose
// buttons are Mail.Read, Mail.Stop, ... The README gives the files' formats. Message boxes
// are answered with OK and the options window with Cancel. After the last button the message
// loop runs until reading ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace Examples
{
    public static class OfficeHost
    {
        /// <summary>What each message box said, in order.</summary>
        public static List<string> Messages = new List<string>();
        /// <summary>The answers to the next save dialogs: a path, or "" to cancel.</summary>
        public static Queue<string> SaveAnswers = new Queue<string>();
        /// <summary>Called with each other window the add-in opens; null closes it.</summary>
        public static Action<Form> OnWindow;
        private static System.Windows.Forms.Timer tmrUser;

        /// <summary>
        /// Loads the add-in whose ProgId is pProgId, as the host does, and connects it.
        /// </summary>
        public static IDTExtensibility2 Connect(object pApplication, string pProgId)
        {
            // The user timer starts before OnConnection so windows opened while connecting are
            // answered too.
            StartUser();
            // The add-in's assembly is named by the ProgId's text before its first dot, e.g.
            // NewToolBarForWord for NewToolBarForWord.Connect; First throws when no type carries
            // that exact ProgId.
            Type objType = AppDomain.CurrentDomain.GetAssemblies().Concat(new[] { Assembly.Load(pProgId.Split('.')[0]) })
                .SelectMany(a => a.GetTypes())
                .First(t => t.GetCustomAttributes(typeof(System.Runtime.InteropServices.ProgIdAttribute), false)
                    .Cast<System.Runtime.InteropServices.ProgIdAttribute>().Any(p => p.Value == pProgId));
            IDTExtensibility2 objAddIn = (IDTExtensibility2)Activator.CreateInstance(objType);
            Array arrCustom = new object[0];
            // Connects as if the host had already started, with an empty custom array.
            objAddIn.OnConnection(pApplication, ext_ConnectMode.ext_cm_AfterStartup, objAddIn, ref arrCustom);
            return objAddIn;
        }

        public static void Disconnect(IDTExtensibility2 pAddIn)
        {
            Array arrCustom = new object[0];
            pAddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref arrCustom);
        }

        public static CommandBarButton Button(CommandBars pBars, string pBarName, string pTag)
        {
            // Every control on the bar is cast to CommandBarButton; the first one whose Tag
            // matches is returned, and First throws when none does.
            return pBars[pBarName].Controls.Cast<CommandBarButton>().First(b => b.Tag == pTag);
        }

        /// <summary>
        /// Runs the message loop until pDone holds or pMilliseconds pass; true when it held.
        /// </summary>
        public static bool Pump(int pMilliseconds, Func<bool> pDone = null)
        {
            DateTime dtEnd = DateTime.Now.AddMilliseconds(pMilliseconds);
            while (DateTime.Now < dtEnd)
            {
                // The condition is checked before each pass of the loop and once more after the
                // deadline; with no condition Pump returns false after the full time.
                if (pDone != null && pDone()) return true;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return pDone != null && pDone();
        }

        /// <summary>
        /// The user at the screen: answers message boxes, save dialogs and other windows.
        /// </summary>
        private static void StartUser()
        {
            // The timer is created only once, however many times Connect is called.
            if (tmrUser != null) return;
            tmrUser = new System.Windows.Forms.Timer();
            tmrUser.Interval = 50;
            // A Windows Forms timer ticks only while a message loop runs, that is inside Pump,
            // DoEvents or a modal window's own loop.
            tmrUser.Tick += delegate
            {
                // The open forms are copied first because clicking or closing a form changes
                // Application.OpenForms during the loop.
                foreach (Form objForm in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!objForm.Visible || objForm.Tag as string == "seen") continue;
                    List<Control> lstControls = AllControls(objForm).ToList();
                    if (objForm.GetType().Name == "MessageBoxForm")
                    {
                        // The message text is read from the form's non-public msgbox_text field;
                        // the first button found is then clicked.
                        Messages.Add((string)objForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objForm));
                        lstControls.OfType<Button>().First().PerformClick();
                    }
                    else if (objForm.GetType().Name == "DialogForm")
                    {
                        string strAnswer = SaveAnswers.Count > 0 ? SaveAnswers.Dequeue() : "";
                        List<ComboBox> lstCombos = lstControls.OfType<ComboBox>().ToList();
                        if (strAnswer != "")
                        {
                            // With a path, the first combo box gets index 1 for a .wav path and 0
                            // otherwise, and the second combo box gets the path; an empty answer
                            // clicks Cancel instead of Save.
                            lstCombos[0].SelectedIndex = strAnswer.EndsWith(".wav") ? 1 : 0;
                            lstCombos[1].Text = strAnswer;
                        }
                        lstControls.OfType<Button>().First(b => b.Text == (strAnswer == "" ? "Cancel" : "Save")).PerformClick();
                    }
                    else if (objForm.GetType().Namespace == "NewToolBar" && objForm.GetType().Name == "FrmOption")
                    {
                        // Tagging the options window keeps later ticks from handing it to OnWindow
                        // again.
                        objForm.Tag = "seen";
                        if (OnWindow != null) OnWindow(objForm); else objForm.Close();
                    }
                }
            };
            tmrUser.Start();
        }

        public static IEnumerable<Control> AllControls(Control pParent)
        {
            foreach (Control objChild in pParent.Controls)
            {
                yield return objChild;
                // Walks the control tree depth first, each control before its own children.
                foreach (Control objGrandChild in AllControls(objChild)) yield return objGrandChild;
            }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            // Any other first argument, or a missing file name, ends the run with exit code 2
            // before a host is created.
            if (args.Length < 2 || !new[] { "word", "powerpoint", "outlook" }.Contains(args[0]))
            {
                Console.WriteLine("usage: Host.exe word|powerpoint|outlook FILE.txt [Read|Stop|Save=PATH|Option|MILLISECONDS|sel=... ...]");
                return 2;
            }
            CommandBars objBars;
            string strBar;
            IDTExtensibility2 objAddIn;
            Func<string> fnSeen;
            Action<string[]> fnSelect;
            Outlook.Application objOutlook = null;
            if (args[0] == "word")
            {
                // The host is created and the file opened before the add-in connects, so the
                // add-in finds an open document on connection.
                Word.Application objWord = new Word.Application();
                object objFile = args[1];
                objWord.Documents.Open(ref objFile);
                objAddIn = Connect(objWord, "NewToolBarForWord.Connect");
                objBars = objWord.CommandBars;
                strBar = "昕辰科技";
                // Describes the current selection by its start, end and text; paragraph marks
                // become \r so each description stays on one console line.
                fnSeen = () => objWord.ActiveDocument == null ? "Word has quit" : "selection " + objWord.Selection.Start + "-" + objWord.Selection.End + " \"" + objWord.Selection.Text.Replace("\r", "\\r") + "\"";
                // For sel=3,10 the caller passes ["3","10"] and the selection becomes the range 3
                // to 10.
                fnSelect = a => objWord.Selection.SetRange(int.Parse(a[0]), int.Parse(a[1]));
            }
            else if (args[0] == "outlook")
            {
                objOutlook = new Outlook.Application();
                List<Outlook.MailItem> lstMails = new List<Outlook.MailItem>();
                // Mails are separated by a blank line; carriage returns are removed first so files
                // with CRLF line ends split the same way.
                foreach (string strMail in System.IO.File.ReadAllText(args[1]).Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each "name: value" line becomes a field keyed by the text before its first
                    // colon, so a value may itself contain colons; lines without a colon are
                    // ignored, and a repeated name makes ToDictionary throw.
                    Dictionary<string, string> dicFields = strMail.Split('\n').Where(l => l.Contains(':')).ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim());
                    Outlook.MailItem objMail = (Outlook.MailItem)objOutlook.CreateItem(Outlook.OlItemType.olMailItem);
                    // The from, subject and body fields are required; a missing one throws
                    // KeyNotFoundException.
                    objMail.SenderName = dicFields["from"];
                    objMail.Subject = dicFields["subject"];
                    objMail.Body = dicFields["body"];
                    // An optional format such as "plain" becomes "olFormatplain", parsed ignoring
                    // case to olFormatPlain; without it the mail is HTML.
                    objMail.BodyFormat = dicFields.ContainsKey("format") ? (Outlook.OlBodyFormat)Enum.Parse(typeof(Outlook.OlBodyFormat), "olFormat" + dicFields["format"], true) : Outlook.OlBodyFormat.olFormatHTML;
                    objMail.Sent = true;
                    lstMails.Add(objMail);
                }
                objAddIn = Connect(objOutlook, "NewToolBarForOutlook.Connect");
                objBars = objOutlook.ActiveExplorer().CommandBars;
                strBar = "valmeno";
                fnSeen = delegate
                {
                    Outlook.Inspector objWindow = objOutlook.ActiveInspector();
                    // Names the open mail window's subject and its buttons' captions; Single
                    // requires that window to have exactly one command bar.
                    return objWindow == null ? "no mail window" : "mail window \"" + ((Outlook.MailItem)objWindow.CurrentItem).Subject + "\": " + string.Join(" | ", objWindow.CommandBars.Cast<CommandBar>().Single().Controls.Cast<CommandBarButton>().Select(b => b.Caption));
                };
                // sel=I,J (explorer), open=I (a mail window), open=new, open=word:I (Word as
                // editor), text=WORDS (selected in the mail window)
                fnSelect = delegate (string[] a)
                {
                    // The whole argument arrives here split on commas, so sel=1,2 gives
                    // ["sel=1","2"] and arrSel ["sel","1"].
                    string[] arrSel = a[0].Split('=');
                    if (arrSel[0] == "sel")
                    {
                        objOutlook.ActiveExplorer().ClearSelection();
                        // Indices are counted from 1 and empty entries are skipped, so sel= only
                        // clears the explorer's selection.
                        foreach (string strIndex in new[] { arrSel[1] }.Concat(a.Skip(1)).Where(i => i != "")) objOutlook.ActiveExplorer().AddToSelection(lstMails[int.Parse(strIndex) - 1]);
                    }
                    if (arrSel[0] == "open" && arrSel[1] == "new") ((Outlook.MailItem)objOutlook.CreateItem(Outlook.OlItemType.olMailItem)).Display();
                    else if (arrSel[0] == "open")
                    {
                        // For open=word:2 WordMail is set true and the second mail is displayed;
                        // for open=2 it is set false first.
                        objOutlook.WordMail = arrSel[1].StartsWith("word:");
                        lstMails[int.Parse(arrSel[1].Replace("word:", "")) - 1].Display();
                    }
                    // An HTML editor is searched through its document's text range; otherwise the
                    // text is located in the Word editor's content and selected by its offset.
                    if (arrSel[0] == "text" && objOutlook.ActiveInspector().EditorType == Outlook.OlEditorType.olEditorHTML)
                    {
                        mshtml.IHTMLTxtRange objRange = ((mshtml.HTMLDocument)objOutlook.ActiveInspector().HTMLEditor).body.createTextRange();
                        if (objRange.findText(arrSel[1])) objRange.select();
                    }
                    else if (arrSel[0] == "text")
                    {
                        Word.Document objDocument = (Word.Document)objOutlook.ActiveInspector().WordEditor;
                        int iStart = objDocument.Content.Text.IndexOf(arrSel[1]);
                        objDocument.Application.Selection.SetRange(iStart, iStart + arrSel[1].Length);
                    }
                };
            }
            else
            {
                PowerPoint.Application objPowerPoint = new PowerPoint.Application();
                objPowerPoint.Presentations.Open(args[1]);
                objAddIn = Connect(objPowerPoint, "NewToolBarForPowerPoint.Connect");
                objBars = objPowerPoint.CommandBars;
                strBar = "valmeno";
                PowerPoint.Slides objSlides = objPowerPoint.ActivePresentation.Slides;
                fnSeen = delegate
                {
                    PowerPoint.Selection objSel = objPowerPoint.ActiveWindow.Selection;
                    // SlideRange is indexed from 1; with no slide selected the first slide is
                    // described.
                    PowerPoint.Slide objSlide = objSel.SlideRange.Count > 0 ? objSel.SlideRange[1] : objSlides[1];
                    return "selection " + objSel.Type + "; slide shapes: " + string.Join(", ", objSlide.Shapes.Cast<PowerPoint.Shape>().Select(p => p.Type + " " + p.Name))
                        + "; effects: " + string.Join(", ", objSlide.TimeLine.MainSequence.Cast<PowerPoint.Effect>().Select(e => e.EffectType + " " + e.Shape.Name));
                };
                // sel=none, sel=slide:N, sel=shapes:N:I,J, sel=text:N:I:START,LENGTH
                fnSelect = delegate (string[] a)
                {
                    // The argument arrives without "sel=", so sel=text:1:2:5,4 gives
                    // ["text:1:2:5","4"] and arrSel ["text","1","2","5"].
                    string[] arrSel = a[0].Split(':');
                    if (arrSel[0] == "none") { objPowerPoint.ActiveWindow.Selection.Unselect(); return; }
                    PowerPoint.Slide objSlide = objSlides[int.Parse(arrSel[1])];
                    if (arrSel[0] == "slide") objSlide.Select();
                    // For shapes:2:1,3 shape 1 of slide 2 replaces the selection (msoTrue) and
                    // shape 3 is added to it (msoFalse).
                    if (arrSel[0] == "shapes") for (int i = 0; i < a.Length; i++) objSlide.Shapes[int.Parse(i == 0 ? arrSel[2] : a[i])].Select(i == 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse);
                    // Selects LENGTH characters from START of shape I's text, e.g. Characters(5,4)
                    // for the example above.
                    if (arrSel[0] == "text") objSlide.Shapes[int.Parse(arrSel[2])].TextFrame.TextRange.Characters(int.Parse(arrSel[3]), int.Parse(a[1])).Select();
                };
            }
            CommandBar objBar = objBars[strBar];
            // Prints the add-in's toolbar and every caption on it once connection has built it.
            Console.WriteLine("toolbar " + objBar.Name + ": " + string.Join(" | ", objBar.Controls.Cast<CommandBarButton>().Select(b => b.Caption)));
            CommandBarButton objRead = Button(objBars, strBar, "Read");
            // Mail.BUTTON is a button of the active mail window's bar.
            Func<string, CommandBarButton> fnButton = t => t.StartsWith("Mail.")
                ? objOutlook.ActiveInspector().CommandBars.Cast<CommandBar>().Single().Controls.Cast<CommandBarButton>().First(b => b.Tag == t.Substring(5))
                : Button(objBars, strBar, t);
            // A button counts as reading when its caption is either of these two strings.
            Func<CommandBarButton, bool> fnPause = b => b.Caption == "Pause" || b.Caption == "暂停";
            // Reading is in progress when the toolbar's Read button shows a pause caption or, in
            // Outlook with a mail window open, that window's Read button does.
            Func<bool> fnReading = () => fnPause(objRead) || (objOutlook != null && objOutlook.ActiveInspector() != null && fnPause(fnButton("Mail.Read")));
            string strLast = "";
            // Prints the host's state only when it has changed while reading is in progress;
            // strLast is updated on every call, and returning false keeps Pump running for its
            // full time.
            Func<bool> fnWatch = delegate
            {
                string strNow = fnSeen();
                if (strNow != strLast && fnReading()) Console.WriteLine("  " + strNow);
                strLast = strNow;
                return false;
            };
            foreach (string strArg in args.Skip(2))
            {
                int iWait;
                // A bare number only waits, e.g. 2000 lets the message loop run two seconds while
                // changes are printed.
                if (int.TryParse(strArg, out iWait))
                {
                    Pump(iWait, fnWatch);
                    continue;
                }
                // Outlook selectors keep their prefix and are handed over whole, since fnSelect
                // tells sel, open and text apart itself.
                if (args[0] == "outlook" && (strArg.StartsWith("sel=") || strArg.StartsWith("open=") || strArg.StartsWith("text=")))
                {
                    fnSelect(strArg.Split(','));
                    continue;
                }
                if (strArg.StartsWith("sel="))
                {
                    fnSelect(strArg.Substring(4).Split(','));
                    continue;
                }
                // Save=out.wav splits into ["Save","out.wav"] and queues that path for the next
                // save dialog; Save= queues "", which cancels; a bare Save queues nothing, and the
                // dialog is then cancelled as well.
                string[] arrButton = strArg.Split('=');
                if (arrButton.Length > 1) SaveAnswers.Enqueue(arrButton[1]);
                fnButton(arrButton[0]).Execute();
                // The 300 ms pump lets the timer answer any window the click opened and lets the
                // button's caption change before it is read.
                Pump(300, fnWatch);
                // Reports the Read button of the bar that was clicked: Mail.Read for Mail.
                // buttons, the toolbar's Read otherwise.
                Console.WriteLine("clicked " + arrButton[0] + ": its Read button says " + fnButton(arrButton[0].StartsWith("Mail.") ? "Mail.Read" : "Read").Caption);
                // What is heard: the PowerPoint add-in keeps the text it reads.
                FieldInfo objHeard = objAddIn.GetType().GetField("strReadText");
                // Read with default binding flags and GetValue(null), this is a public static
                // field; it is printed only after the toolbar's Read button and only when
                // non-empty.
                if (objHeard != null && arrButton[0] == "Read" && objHeard.GetValue(null).ToString() != "") Console.WriteLine("  reading \"" + objHeard.GetValue(null).ToString().Replace("\r\n", " ") + "\"");
                foreach (string strMessage in Messages) Console.WriteLine("  message: " + strMessage);
                // Messages are printed and cleared per click, so each one appears under the button
                // that caused it.
                Messages.Clear();
            }
            // Waits up to two minutes for reading to stop, still printing each change of state.
            Pump(120000, () => { fnWatch(); return !fnReading(); });
            Pump(300, fnWatch);
            Console.WriteLine(fnSeen());
            Disconnect(objAddIn);
            // The toolbar count after disconnection shows whether the add-in removed its bar.
            Console.WriteLine("disconnected: toolbars left " + objBars.Count + "; " + fnSeen());
            return 0;
        }
    }
}
