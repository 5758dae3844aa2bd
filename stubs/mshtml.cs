// Stand-in for the HTML editor's document (mshtml) in an Outlook mail window: the mail's text,
// of which a part can be selected (body.createTextRange, findText, select) and read back
// (selection.createRange().text).
namespace mshtml
{
    public class HTMLDocument
    {
        internal HTMLDocument(string pText)
        {
            body = new HTMLBody(this, pText);
            selection = new IHTMLSelectionObject();
        }

        public HTMLBody body { get; private set; }
        public IHTMLSelectionObject selection { get; private set; }
    }

    public class HTMLBody
    {
        private HTMLDocument objDocument;
        private string strText;

        internal HTMLBody(HTMLDocument pDocument, string pText) { objDocument = pDocument; strText = pText; }

        public IHTMLTxtRange createTextRange() { return new IHTMLTxtRange(objDocument, strText); }
    }

    public class IHTMLSelectionObject
    {
        internal IHTMLTxtRange objRange;

        /// <summary>
        /// A range over the selected text; with nothing selected, its text is null.
        /// </summary>
        public object createRange() { return objRange ?? new IHTMLTxtRange(null, null); }
    }

    public class IHTMLTxtRange
    {
        private HTMLDocument objDocument;

        internal IHTMLTxtRange(HTMLDocument pDocument, string pText) { objDocument = pDocument; text = pText; }

        public string text { get; private set; }

        /// <summary>
        /// Narrows the range to the first place that holds pText.
        /// </summary>
        public bool findText(string pText)
        {
            if (text == null || !text.Contains(pText)) return false;
            text = pText;
            return true;
        }

        public void select() { objDocument.selection.objRange = this; }
    }
}
