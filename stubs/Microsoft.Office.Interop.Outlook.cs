// Stand-in for the Outlook host (Microsoft.Office.Interop.Outlook): mail items (sender,
// subject, body, sent or not), meeting requests, an explorer with its selection and command
// bars, and mail windows (inspectors) with their editor and command bars. The editor follows
// the mail's format (plain text, HTML, rich text), or is Word's when WordMail is set.
//
// Outlook itself has no CommandBars: an add-in reaches the explorer's through late binding,
// which, on a managed stand-in, cannot read a method as a property. So the application here
// hands on the active explorer's command bars itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlEditorType { olEditorText = 1, olEditorHTML = 2, olEditorRTF = 3, olEditorWord = 4 }
    public enum OlBodyFormat { olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }
    public enum OlItemType { olMailItem = 0 }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public class Application
    {
        private Explorer objExplorer = new Explorer();

        public Application()
        {
            Inspectors = new Inspectors();
            Version = "14.0";
        }

        public string Version { get; set; }
        public bool WordMail { get; set; }
        public Inspectors Inspectors { get; private set; }
        public Microsoft.Office.Core.CommandBars CommandBars { get { return objExplorer.CommandBars; } }

        public Explorer ActiveExplorer() { return objExplorer; }

        public Inspector ActiveInspector() { return Inspectors.objActive; }

        /// <summary>
        /// A new, unsent mail.
        /// </summary>
        public object CreateItem(OlItemType ItemType) { return new MailItem(this); }
    }

    public class Explorer
    {
        public Explorer()
        {
            CommandBars = new Microsoft.Office.Core.CommandBars();
            Selection = new Selection();
        }

        public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }
        public Selection Selection { get; private set; }

        public void AddToSelection(object Item) { Selection.lstItems.Add(Item); }

        public void ClearSelection() { Selection.lstItems.Clear(); }
    }

    public class Selection
    {
        internal List<object> lstItems = new List<object>();

        public int Count { get { return lstItems.Count; } }

        /// <summary>1-based, as in Office.</summary>
        public object this[object Index] { get { return lstItems[(int)Index - 1]; } }
    }

    public class Inspectors : IEnumerable
    {
        private List<Inspector> lstItems = new List<Inspector>();
        internal Inspector objActive;

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal void Open(Inspector pInspector)
        {
            lstItems.Add(pInspector);
            objActive = pInspector;
            if (NewInspector != null) NewInspector(pInspector);
        }

        public IEnumerator GetEnumerator() { return lstItems.ToArray().GetEnumerator(); }
    }

    public class Inspector
    {
        internal Inspector(MailItem pItem, OlEditorType pEditor)
        {
            CurrentItem = pItem;
            EditorType = pEditor;
            CommandBars = new Microsoft.Office.Core.CommandBars();
            if (pEditor == OlEditorType.olEditorHTML) HTMLEditor = new mshtml.HTMLDocument(pItem.Body);
            if (pEditor == OlEditorType.olEditorWord)
            {
                object objFile = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText((string)objFile, pItem.Body);
                WordEditor = new Microsoft.Office.Interop.Word.Application().Documents.Open(ref objFile);
            }
        }

        public object CurrentItem { get; private set; }
        public OlEditorType EditorType { get; private set; }
        public object HTMLEditor { get; private set; }
        public object WordEditor { get; private set; }
        public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }
    }

    public class MailItem
    {
        private Application objApp;

        internal MailItem(Application pApp)
        {
            objApp = pApp;
            SenderName = Subject = Body = "";
            BodyFormat = OlBodyFormat.olFormatHTML;
        }

        public string SenderName { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public OlBodyFormat BodyFormat { get; set; }
        public bool Sent { get; set; }

        /// <summary>
        /// Opens the mail in a window of its own, which becomes the active one.
        /// </summary>
        public void Display()
        {
            OlEditorType eEditor = objApp.WordMail ? OlEditorType.olEditorWord
                : BodyFormat == OlBodyFormat.olFormatPlain ? OlEditorType.olEditorText
                : BodyFormat == OlBodyFormat.olFormatRichText ? OlEditorType.olEditorRTF : OlEditorType.olEditorHTML;
            objApp.Inspectors.Open(new Inspector(this, eEditor));
        }
    }

    /// <summary>
    /// A meeting request: an item an explorer can hold that is not a mail.
    /// </summary>
    public class MeetingItem
    {
    }
}
