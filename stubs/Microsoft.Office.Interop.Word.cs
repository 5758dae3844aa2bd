// Stand-in for the Word host (Microsoft.Office.Interop.Word): one document of plain text, held
// as Word holds it (paragraphs end in '\r', the last one too), with a selection on it.
using System;
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Application()
        {
            CommandBars = new Microsoft.Office.Core.CommandBars();
            Documents = new Documents(this);
        }

        public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }
        public Documents Documents { get; private set; }
        public Document ActiveDocument { get; internal set; }
        public Selection Selection { get { return ActiveDocument.Selection; } }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            ActiveDocument = null;
        }
    }

    public class Documents
    {
        private Application objApp;

        internal Documents(Application pApp) { objApp = pApp; }

        /// <summary>
        /// Opens a text file; its line ends become paragraph marks.
        /// </summary>
        public Document Open(ref object FileName)
        {
            string strText = File.ReadAllText(FileName.ToString()).Replace("\r\n", "\r").Replace('\n', '\r');
            if (!strText.EndsWith("\r")) strText += "\r";
            objApp.ActiveDocument = new Document(strText);
            objApp.ActiveDocument.Application = objApp;
            return objApp.ActiveDocument;
        }
    }

    public class Document
    {
        internal Document(string pText)
        {
            Content = new Range(this, 0, pText.Length);
            Text = pText;
            Selection = new Selection(this);
        }

        internal string Text;
        public Application Application { get; internal set; }
        public Range Content { get; private set; }
        internal Selection Selection;
    }

    public class Range
    {
        protected Document objDoc;
        private int iStart;
        private int iEnd;

        internal Range(Document pDoc, int pStart, int pEnd) { objDoc = pDoc; iStart = pStart; iEnd = pEnd; }

        /// <summary>
        /// Moving the start past the end moves the end too, and the other way round.
        /// </summary>
        public int Start
        {
            get { return iStart; }
            set { iStart = Clamp(value); if (iEnd < iStart) iEnd = iStart; }
        }

        public int End
        {
            get { return iEnd; }
            set { iEnd = Clamp(value); if (iStart > iEnd) iStart = iEnd; }
        }

        /// <summary>
        /// A collapsed range gives the one character after it, as Word does.
        /// </summary>
        public string Text
        {
            get
            {
                if (iStart == iEnd) return iStart < objDoc.Text.Length ? objDoc.Text.Substring(iStart, 1) : "";
                return objDoc.Text.Substring(iStart, iEnd - iStart);
            }
        }

        public void SetRange(int Start, int End)
        {
            iStart = Clamp(Start);
            iEnd = Math.Max(iStart, Clamp(End));
        }

        private int Clamp(int pPos) { return Math.Max(0, Math.Min(pPos, objDoc.Text.Length)); }
    }

    public class Selection : Range
    {
        internal Selection(Document pDoc) : base(pDoc, 0, 0) { }

        public void WholeStory() { SetRange(0, objDoc.Text.Length); }
    }
}
