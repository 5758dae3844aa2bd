// The Office host's part for the add-ins, as a short program: it opens a document in a host
// stand-in, loads the add-in by its ProgId and connects it, then clicks the toolbar's buttons
// named on the command line and prints what a user would see.
//
//   Host.exe word FILE.txt [BUTTON ...]
//
// A BUTTON is a button's function (Read, Stop, Save, Option). Save=PATH answers the save
// dialog with PATH (Save= cancels it); a number lets the message loop run that many
// milliseconds; sel=START,END selects a range first. Message boxes are answered with OK and
// the options window with Cancel. After the last button the message loop runs until reading
// ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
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
            StartUser();
            Type objType = AppDomain.CurrentDomain.GetAssemblies().Concat(new[] { Assembly.Load(pProgId.Split('.')[0]) })
                .SelectMany(a => a.GetTypes())
                .First(t => t.GetCustomAttributes(typeof(System.Runtime.InteropServices.ProgIdAttribute), false)
                    .Cast<System.Runtime.InteropServices.ProgIdAttribute>().Any(p => p.Value == pProgId));
            IDTExtensibility2 objAddIn = (IDTExtensibility2)Activator.CreateInstance(objType);
            Array arrCustom = new object[0];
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
            if (tmrUser != null) return;
            tmrUser = new System.Windows.Forms.Timer();
            tmrUser.Interval = 50;
            tmrUser.Tick += delegate
            {
                foreach (Form objForm in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!objForm.Visible || objForm.Tag as string == "seen") continue;
                    List<Control> lstControls = AllControls(objForm).ToList();
                    if (objForm.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add((string)objForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objForm));
                        lstControls.OfType<Button>().First().PerformClick();
                    }
                    else if (objForm.GetType().Name == "DialogForm")
                    {
                        string strAnswer = SaveAnswers.Count > 0 ? SaveAnswers.Dequeue() : "";
                        List<ComboBox> lstCombos = lstControls.OfType<ComboBox>().ToList();
                        if (strAnswer != "")
                        {
                            lstCombos[0].SelectedIndex = strAnswer.EndsWith(".wav") ? 1 : 0;
                            lstCombos[1].Text = strAnswer;
                        }
                        lstControls.OfType<Button>().First(b => b.Text == (strAnswer == "" ? "Cancel" : "Save")).PerformClick();
                    }
                    else if (objForm.GetType().Namespace == "NewToolBar" && objForm.GetType().Name == "FrmOption")
                    {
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
                foreach (Control objGrandChild in AllControls(objChild)) yield return objGrandChild;
            }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2 || args[0] != "word")
            {
                Console.WriteLine("usage: Host.exe word FILE.txt [Read|Stop|Save=PATH|Option|MILLISECONDS|sel=START,END ...]");
                return 2;
            }
            Word.Application objWord = new Word.Application();
            object objFile = args[1];
            objWord.Documents.Open(ref objFile);
            IDTExtensibility2 objAddIn = Connect(objWord, "NewToolBarForWord.Connect");
            CommandBar objBar = objWord.CommandBars["昕辰科技"];
            Console.WriteLine("toolbar " + objBar.Name + ": " + string.Join(" | ", objBar.Controls.Cast<CommandBarButton>().Select(b => b.Caption)));
            CommandBarButton objRead = Button(objWord.CommandBars, "昕辰科技", "Read");
            Func<bool> fnReading = () => objRead.Caption == "Pause" || objRead.Caption == "暂停";
            string strLast = "";
            Func<bool> fnWatch = delegate
            {
                string strNow = objWord.ActiveDocument == null ? "" : objWord.Selection.Start + "-" + objWord.Selection.End;
                if (strNow != strLast && fnReading())
                {
                    Console.WriteLine("  highlight " + strNow + " \"" + objWord.Selection.Text.Replace("\r", "\\r") + "\"");
                }
                strLast = strNow;
                return false;
            };
            foreach (string strArg in args.Skip(2))
            {
                int iWait;
                if (int.TryParse(strArg, out iWait))
                {
                    Pump(iWait, fnWatch);
                    continue;
                }
                if (strArg.StartsWith("sel="))
                {
                    int[] arrRange = strArg.Substring(4).Split(',').Select(int.Parse).ToArray();
                    objWord.Selection.SetRange(arrRange[0], arrRange[1]);
                    continue;
                }
                string[] arrButton = strArg.Split('=');
                if (arrButton.Length > 1) SaveAnswers.Enqueue(arrButton[1]);
                Button(objWord.CommandBars, "昕辰科技", arrButton[0]).Execute();
                Pump(300, fnWatch);
                Console.WriteLine("clicked " + arrButton[0] + ": the Read button says " + objRead.Caption);
                foreach (string strMessage in Messages) Console.WriteLine("  message: " + strMessage);
                Messages.Clear();
            }
            Pump(120000, () => { fnWatch(); return !fnReading(); });
            Pump(300, fnWatch);
            Console.WriteLine("selection " + objWord.Selection.Start + "-" + objWord.Selection.End + " \"" + objWord.Selection.Text.Replace("\r", "\\r") + "\"");
            Disconnect(objAddIn);
            Console.WriteLine("disconnected: toolbars left " + objWord.CommandBars.Count + ", document open " + (objWord.ActiveDocument != null));
            return 0;
        }
    }
}
