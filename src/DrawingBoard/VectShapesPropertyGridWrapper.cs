/*
 * Exposes a vectShapes canvas to a property grid through a wrapper that keeps no values of its
 * own. Every property reads from and writes to the canvas directly, so an edit in the grid takes
 * effect at once. Category and Description attributes set each entry's group and help text. Size
 * and margin setters also call SetMapSize so the canvas is resized after the change. Categories
 * named with one or two spaces sort ahead of the lettered ones, because the grid orders categories
 * by name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace DrawingBoard
{
    /// <summary>
    /// Objects of this type are meant to be placed in a property grid in place of the canvas, so
    /// the grid shows only the settings listed here.
    /// </summary>
    class VectShapesPropertyGridWrapper
    {
        /// <summary>
        /// The only state the wrapper holds; each getter and setter goes through this reference.
        /// </summary>
        vectShapes _canvas;

        public VectShapesPropertyGridWrapper(vectShapes canvas)
        {
            _canvas = canvas;
        }

        [Description("Canvas"), Category(" ")]
        public string ObjectType
        {
            get { return "Canvas"; }
        }

        [Category("  "), Description("Draw Terrain Freehand")]
        public bool DrawFreehand
        {
            get { return _canvas.DrawFreehand; }
            set { _canvas.DrawFreehand = value; }
        }

        [Category("  "), Description("Render map as finished export will be rendered. Setting this to true may slow MappingBoard down significantly.")]
        public bool WYSIWYG
        {
            get { return _canvas.WYSIWYG; }
            set { _canvas.WYSIWYG = value; }
        }

        [Description("Grid Width"), Category("Map")]
        public int GridWidth
        {
            get { return _canvas.GridWidth; }
            set { _canvas.GridWidth = value; }
        }

        [Category("Map"), Description("Grid Height")]
        public int GridHeight
        {
            get { return _canvas.GridHeight; }
            set { _canvas.GridHeight = value; }
        }

        [Description("Grid Type"), Category("Map")]
        public GridType GridType
        {
            get { return _canvas.GridType; }
            set { _canvas.GridType = value; }
        }

        [Description("Grid Line Width"), Category("Grid")]
        public int GridLineWidth
        {
            get { return _canvas.s.GridLineWidth; }
            set { _canvas.s.GridLineWidth = value; }
        }

        [Description("Grid Color"), Category("Grid")]
        public Color GridColor
        {
            get { return _canvas.s.GridColor; }
            set { _canvas.s.GridColor = value; }
        }

        [Description("Grid Transparency"), Category("Grid")]
        public int GridTransparency
        {
            get { return _canvas.s.GridTransparency; }
            set { _canvas.s.GridTransparency = value; }
        }

        [Description("Number of pixels in a unit"), Category("Grid")]
        public int PixelsPerUnit
        {
            get { return _canvas.PixelsPerUnit; }
            set { _canvas.PixelsPerUnit = value; }
        }
        
        [Description("Map Width"), Category("Map")]
        public int MapWidth
        {
            get { return _canvas.MapWidth; }
            set 
            {
                // The new width is stored before SetMapSize runs, so the resize sees it. With the
                // two calls swapped, the map would be sized with the old width.
                _canvas.MapWidth = value; 
                _canvas.SetMapSize(); }
        }
        [Category("Map"), Description("Map Height")]
        public int MapHeight
        {
            get { return _canvas.MapHeight; }
            set 
            {
                _canvas.MapHeight = value;
                _canvas.SetMapSize();
            }
        }

        [Description("Map background image"),
         Editor(typeof(DrawingBoard.ImageTypeEditor), typeof(System.Drawing.Design.UITypeEditor)), 
         Category("Map")]
        public ImageItem MapBackGroundImage
        {
            get { return _canvas.s.MapBackGroundImage; }
            set { _canvas.s.MapBackGroundImage = value; }
        }
        [Category("Map"), Description("Tile background")]
        public BackgroundImageStyle BackgroundImageStyle
        {
            get { return _canvas.s.BackgroundImageStyle; }
            set { _canvas.s.BackgroundImageStyle = value; }
        }

        [Category("  "), Description("Canvas Zoom")]
        public float Zoom
        {
            get { return _canvas.Zoom; }
            set { _canvas.Zoom = value; }
        }

        [Description("Map background colour"), Category("Map")]
        public Color MapBackGroundColor
        {
            get { return _canvas.s.BackColor; }
            set { _canvas.s.BackColor = value; }
        }

        [Category("Map"), Description("The color of the highlight for 3d features")]
        public Color HighlightColor
        {
            get { return _canvas.s.HighlightColor; }
            set { _canvas.s.HighlightColor = value; }
        }

        [Category("Margins"), Description("Size of Margin above the map")]
        public int MarginTop
        {
            get { return _canvas.s.MarginTop; }
            // Setting MarginTop to 20 stores 20 and then calls SetMapSize, so the map is resized
            // to allow for the new margin. The other three margins follow the same order.
            set { _canvas.s.MarginTop = value; _canvas.SetMapSize(); }
        }
        [Description("Size of Margin below the map"), Category("Margins")]
        public int MarginBottom
        {
            get { return _canvas.s.MarginBottom; }
            set { _canvas.s.MarginBottom = value; _canvas.SetMapSize(); }
        }
        [Description("Size of Margin to the left of the map"), Category("Margins")]
        public int MarginLeft
        {
            get { return _canvas.s.MarginLeft; }
            set { _canvas.s.MarginLeft = value; _canvas.SetMapSize(); }
        }
        [Description("Size of Margin to the right of the map"), Category("Margins")]
        public int MarginRight
        {
            get { return _canvas.s.MarginRight; }
            set { _canvas.s.MarginRight = value; _canvas.SetMapSize(); }
        }
    }
}
