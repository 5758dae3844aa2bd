// Stand-in for the Office host's command bars (Microsoft.Office.Core): an in-memory list of
// bars and buttons. A button raises Click when Execute() is called, as a user's click does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition { msoBarLeft = 0, msoBarTop = 1, msoBarRight = 2, msoBarBottom = 3, msoBarFloating = 4 }
    public enum MsoControlType { msoControlButton = 1 }
    public enum MsoShapeType { msoAutoShape = 1, msoPicture = 13, msoPlaceholder = 14, msoMedia = 16, msoTextBox = 17, msoScriptAnchor = 18, msoTable = 19 }
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars : IEnumerable
    {
        private List<CommandBar> lstBars = new List<CommandBar>();

        /// <summary>
        /// This stub ignores Position, MenuBar and Temporary and only appends the bar to a list; in
        /// Office, Position sets where the new bar is docked.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar objBar = new CommandBar(this, Name.ToString());
            lstBars.Add(objBar);
            return objBar;
        }

        public CommandBar this[object Index]
        {
            get
            {
                if (Index is int) return lstBars[(int)Index - 1];
                return lstBars.Find(delegate(CommandBar b) { return b.Name == Index.ToString(); });
            }
        }

        public int Count { get { return lstBars.Count; } }

        internal void Remove(CommandBar pBar) { lstBars.Remove(pBar); }

        public IEnumerator GetEnumerator() { return lstBars.ToArray().GetEnumerator(); }
    }

    public class CommandBar
    {
        private CommandBars objParent;

        internal CommandBar(CommandBars pParent, string pName)
        {
            objParent = pParent;
            Name = pName;
            Controls = new CommandBarControls();
        }

        public string Name { get; set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; private set; }

        public void Delete() { objParent.Remove(this); }
    }

    public class CommandBarControls : IEnumerable
    {
        private List<CommandBarControl> lstControls = new List<CommandBarControl>();

        /// <summary>
        /// This stub ignores Type, Id, Parameter, Before and Temporary, always makes a button and
        /// adds it at the end; in Office, Type chooses the kind of control and Before its place.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl objControl = new CommandBarButton();
            lstControls.Add(objControl);
            return objControl;
        }

        /// <summary>
        /// By 1-based position, or by caption; like Office, an unknown caption throws.
        /// </summary>
        public CommandBarControl this[object Index]
        {
            get
            {
                if (Index is int) return lstControls[(int)Index - 1];
                CommandBarControl objControl = lstControls.Find(delegate(CommandBarControl c) { return c.Caption == Index.ToString(); });
                if (objControl == null) throw new ArgumentException("Invalid index: " + Index);
                return objControl;
            }
        }

        public int Count { get { return lstControls.Count; } }

        public IEnumerator GetEnumerator() { return lstControls.ToArray().GetEnumerator(); }
    }

    public class CommandBarControl
    {
        public CommandBarControl() { Enabled = true; Visible = true; }

        public string Caption { get; set; }
        public string Tag { get; set; }
        public string TooltipText { get; set; }
        public string OnAction { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }

    public class CommandBarButton : CommandBarControl
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public int FaceId { get; set; }
        public MsoButtonStyle Style { get; set; }
        public stdole.IPictureDisp Picture { get; set; }

        /// <summary>
        /// Office draws the clipboard's image as the face; here no face is drawn.
        /// </summary>
        public void PasteFace() { }

        /// <summary>
        /// What a user's click does: a disabled button does nothing.
        /// </summary>
        public void Execute()
        {
            bool blnCancel = false;
            if (Enabled && Click != null) Click(this, ref blnCancel);
        }
    }
}
