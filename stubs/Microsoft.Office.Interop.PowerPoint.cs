// Stand-in for the PowerPoint host (Microsoft.Office.Interop.PowerPoint): a presentation of
// slides whose shapes hold text frames or tables, the window's selection (text, shapes or
// slides), media objects and each slide's animation sequence.
//
// Presentations.Open reads a plain text file: a line "slide" starts a slide, and each other
// line is a shape, "KIND: TEXT" with KIND one of
//   title    a placeholder with a text frame (an empty TEXT: a frame without text)
//   textbox  a text box
//   table    a table: rows separated by " ; ", cells by " | "
//   picture  a shape with no text frame
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Imitates the PowerPoint objects that the program drives. Open builds the presentation, makes
    /// it the active one and selects its first slide. Every slide, and through it every shape,
    /// shares the window's single Selection, so each Select call replaces what that Selection
    /// reports.
    /// </summary>
    public enum PpSelectionType { ppSelectionNone = 0, ppSelectionSlides = 1, ppSelectionShapes = 2, ppSelectionText = 3 }
    public enum MsoAnimEffect { msoAnimEffectMediaPlay = 83 }
    public enum MsoAnimateByLevel { msoAnimateLevelNone = 0 }
    public enum MsoAnimTriggerType { msoAnimTriggerOnPageClick = 1, msoAnimTriggerWithPrevious = 2 }

    public class Application
    {
        public Application()
        {
            CommandBars = new Microsoft.Office.Core.CommandBars();
            Presentations = new Presentations(this);
            ActiveWindow = new DocumentWindow();
        }

        public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }
        public Presentations Presentations { get; private set; }
        public Presentation ActivePresentation { get; internal set; }
        public DocumentWindow ActiveWindow { get; private set; }
    }

    public class Presentations
    {
        private Application objApp;

        internal Presentations(Application pApp) { objApp = pApp; }

        public Presentation Open(string FileName)
        {
            Presentation objPresentation = new Presentation();
            foreach (string strLine in File.ReadAllLines(FileName).Where(l => l.Trim() != ""))
            {
                if (strLine.Trim() == "slide")
                {
                    objPresentation.Slides.lstItems.Add(new Slide(objApp.ActiveWindow.Selection));
                    continue;
                }
                string strKind = strLine.Substring(0, strLine.IndexOf(':')).Trim();
                string strText = strLine.Substring(strLine.IndexOf(':') + 1).Trim();
                Slide objSlide = objPresentation.Slides.lstItems.Last();
                Shape objShape = new Shape(objSlide);
                switch (strKind)
                {
                    case "title":
                        objShape.Type = MsoShapeType.msoPlaceholder;
                        objShape.TextFrame = new TextFrame(strText, objShape);
                        break;
                    case "textbox":
                        objShape.Type = MsoShapeType.msoTextBox;
                        objShape.TextFrame = new TextFrame(strText, objShape);
                        break;
                    case "table":
                        objShape.Type = MsoShapeType.msoTable;
                        objShape.Table = new Table(strText.Split(new[] { " ; " }, StringSplitOptions.None).Select(r => r.Split(new[] { " | " }, StringSplitOptions.None)).ToArray());
                        break;
                    default:
                        objShape.Type = MsoShapeType.msoPicture;
                        break;
                }
                objSlide.Shapes.lstItems.Add(objShape);
            }
            objApp.ActivePresentation = objPresentation;
            objPresentation.Slides[1].Select();
            return objPresentation;
        }
    }

    public class Collection<T> : IEnumerable
    {
        internal List<T> lstItems = new List<T>();

        public int Count { get { return lstItems.Count; } }

        /// <summary>1-based, as in Office.</summary>
        public T this[int Index] { get { return lstItems[Index - 1]; } }

        public IEnumerator GetEnumerator() { return lstItems.GetEnumerator(); }
    }

    public class Presentation
    {
        public Presentation() { Slides = new Slides(); }

        public Slides Slides { get; private set; }
    }

    public class Slides : Collection<Slide> { }

    public class Slide
    {
        private Selection objSelection;

        internal Slide(Selection pSelection)
        {
            objSelection = pSelection;
            Shapes = new Shapes(this);
            TimeLine = new TimeLine();
        }

        public Shapes Shapes { get; private set; }
        public TimeLine TimeLine { get; private set; }

        public void Select() { objSelection.Set(PpSelectionType.ppSelectionSlides, this, new List<Shape>(), null); }

        internal Selection Selection { get { return objSelection; } }
    }

    public class Shapes : Collection<Shape>
    {
        private Slide objSlide;

        internal Shapes(Slide pSlide) { objSlide = pSlide; }

        /// <summary>
        /// Left, Top, Width and Height are not read here, so the media shape has no position or
        /// size, unlike PowerPoint, which places and sizes the shape from them.
        /// </summary>
        public Shape AddMediaObject(string FileName, float Left, float Top, float Width, float Height)
        {
            if (!File.Exists(FileName)) throw new FileNotFoundException("The media file cannot be found.", FileName);
            Shape objShape = new Shape(objSlide);
            objShape.Type = MsoShapeType.msoMedia;
            objShape.Name = Path.GetFileName(FileName);
            lstItems.Add(objShape);
            return objShape;
        }
    }

    public class Shape
    {
        private Slide objSlide;

        internal Shape(Slide pSlide) { objSlide = pSlide; }

        /// <summary>
        /// Name stays null for the shapes that Open reads, unlike PowerPoint, where every shape has
        /// a name.
        /// </summary>
        public string Name { get; set; }
        public MsoShapeType Type { get; internal set; }
        public Table Table { get; internal set; }
        public TextFrame TextFrame { get; internal set; }
        public MsoTriState HasTextFrame { get { return TextFrame != null ? MsoTriState.msoTrue : MsoTriState.msoFalse; } }

        /// <summary>
        /// Selects this shape; with Replace false, it joins the shapes already selected.
        /// </summary>
        public void Select(MsoTriState Replace = MsoTriState.msoTrue)
        {
            Selection objSel = objSlide.Selection;
            List<Shape> lstShapes = Replace == MsoTriState.msoTrue || objSel.Type != PpSelectionType.ppSelectionShapes ? new List<Shape>() : objSel.ShapeRange.lstItems;
            lstShapes.Add(this);
            objSel.Set(PpSelectionType.ppSelectionShapes, objSlide, lstShapes, null);
        }

        internal void SelectText(TextRange pRange) { objSlide.Selection.Set(PpSelectionType.ppSelectionText, objSlide, new List<Shape> { this }, pRange); }
    }

    public class TextFrame
    {
        internal TextFrame(string pText, Shape pShape) { TextRange = new TextRange(pText, pShape); }

        public TextRange TextRange { get; internal set; }
        public MsoTriState HasText { get { return TextRange.Text != "" ? MsoTriState.msoTrue : MsoTriState.msoFalse; } }
    }

    public class TextRange
    {
        private Shape objShape;

        internal TextRange(string pText, Shape pShape) { Text = pText; objShape = pShape; }

        public string Text { get; private set; }

        /// <summary>Start is 1-based, as in Office.</summary>
        public TextRange Characters(int Start, int Length) { return new TextRange(Text.Substring(Start - 1, Length), objShape); }

        public void Select() { objShape.SelectText(this); }

    }

    public class Table
    {
        private Cell[,] arrCells;

        internal Table(string[][] pRows)
        {
            arrCells = new Cell[pRows.Length, pRows.Max(r => r.Length)];
            for (int r = 0; r < pRows.Length; r++)
                for (int c = 0; c < arrCells.GetLength(1); c++)
                    arrCells[r, c] = new Cell(c < pRows[r].Length ? pRows[r][c] : "");
            Rows = new Collection<Cell> { lstItems = Enumerable.Range(0, arrCells.GetLength(0)).Select(r => arrCells[r, 0]).ToList() };
            Columns = new Collection<Cell> { lstItems = Enumerable.Range(0, arrCells.GetLength(1)).Select(c => arrCells[0, c]).ToList() };
        }

        public Collection<Cell> Rows { get; private set; }
        public Collection<Cell> Columns { get; private set; }

        public Cell Cell(int Row, int Column) { return arrCells[Row - 1, Column - 1]; }
    }

    public class Cell
    {
        internal Cell(string pText)
        {
            Shape = new Shape(null);
            Shape.TextFrame = new TextFrame(pText, Shape);
        }

        public Shape Shape { get; private set; }
    }

    public class DocumentWindow
    {
        public DocumentWindow() { Selection = new Selection(); }

        public Selection Selection { get; private set; }
    }

    public class Selection
    {
        private Slide objSlide;

        public Selection() { Unselect(); }

        public PpSelectionType Type { get; private set; }
        public SlideRange SlideRange { get; private set; }
        public ShapeRange ShapeRange { get; private set; }
        public TextRange TextRange { get; private set; }

        public void Unselect() { Set(PpSelectionType.ppSelectionNone, null, new List<Shape>(), null); }

        internal void Set(PpSelectionType pType, Slide pSlide, List<Shape> pShapes, TextRange pText)
        {
            Type = pType;
            objSlide = pSlide;
            SlideRange = new SlideRange(pSlide);
            ShapeRange = new ShapeRange { lstItems = pShapes };
            TextRange = pText;
        }
    }

    /// <summary>
    /// The selected slides; with one slide, its Shapes and TimeLine are that slide's.
    /// </summary>
    public class SlideRange : Collection<Slide>
    {
        internal SlideRange(Slide pSlide) { if (pSlide != null) lstItems.Add(pSlide); }

        public object _Index(int Index) { return this[Index]; }
        public Shapes Shapes { get { return this[1].Shapes; } }
        public TimeLine TimeLine { get { return this[1].TimeLine; } }
    }

    public class ShapeRange : Collection<Shape> { }

    public class TimeLine
    {
        public TimeLine() { MainSequence = new Sequence(); }

        public Sequence MainSequence { get; private set; }
    }

    public class Sequence : Collection<Effect>
    {
        /// <summary>
        /// Level is not read here, unlike PowerPoint, which uses it to animate text by paragraph
        /// level. An Index of -1 is raised to 1 here, so the effect goes first in the sequence; in
        /// PowerPoint, -1 adds the effect at the end.
        /// </summary>
        public Effect AddEffect(Shape Shape, MsoAnimEffect effectId, MsoAnimateByLevel Level, MsoAnimTriggerType trigger, int Index)
        {
            Effect objEffect = new Effect { Shape = Shape, EffectType = effectId, Trigger = trigger };
            lstItems.Insert(Math.Min(Math.Max(Index, 1), lstItems.Count + 1) - 1, objEffect);
            return objEffect;
        }
    }

    public class Effect
    {
        public Shape Shape { get; internal set; }
        public MsoAnimEffect EffectType { get; internal set; }
        public MsoAnimTriggerType Trigger { get; internal set; }
    }
}
