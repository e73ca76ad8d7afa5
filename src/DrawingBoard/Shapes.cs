/*
 * The map: its layers of shapes, its images, its size in units and pixels per unit, its margins,
 * grid and background, and the settings of its export. General.Save and General.Load keep it whole.
 * Draw paints the visible layers, each clipped to the map or, when it draws in the margins, to the
 * margins, its shapes in ascending DrawOrder. While General.multiPassDraw is set it repeats the
 * layers pass by pass, as many passes as the most pens any shape has, so that each pen of every
 * feature lies over the one before it across the whole map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

namespace DrawingBoard
{
    [Serializable]
    public class ShapeList
    {
        public List<Ele> list = new List<Ele>();
        public string Name = "Layer";
        public bool Visible = true;
        public bool DrawsInMargins;
        public bool Overlay;

        [XmlIgnore]
        public Bitmap Icon;

        /// <summary>
        /// Draws the layer's shapes, fitted to 64 by 64 pixels, into Icon.
        /// </summary>
        public void DrawIcon()
        {
            Bitmap icon = new Bitmap(64, 64);
            using (Graphics g = Graphics.FromImage(icon))
            {
                g.Clear(Color.White);
                if (list.Count > 0)
                {
                    int x = list.Min(e => Math.Min(e.X, e.X1)), y = list.Min(e => Math.Min(e.Y, e.Y1));
                    int x1 = list.Max(e => Math.Max(e.X, e.X1)), y1 = list.Max(e => Math.Max(e.Y, e.Y1));
                    float zoom = 60f / Math.Max(1, Math.Max(x1 - x, y1 - y));
                    bool selected;
                    foreach (Ele e in list.OrderBy(e => e.DrawOrder))
                    {
                        selected = e.Selected;
                        e.Selected = false;
                        e.Draw(g, 2 - x, 2 - y, zoom);
                        e.Selected = selected;
                    }
                }
                g.DrawRectangle(Pens.Gray, 0, 0, 63, 63);
            }
            if (Icon != null) Icon.Dispose();
            Icon = icon;
        }
    }

    [Serializable]
    public class Shapes
    {
        private Color _backColor = Color.White;
        private Color _gridColor = Color.Black;
        private Color _highlightColor = Color.Tan;

        public List<ShapeList> Layers = new List<ShapeList>();
        public ImageList Images = new ImageList();
        public ExportSettings ExportSettings = new ExportSettings();
        public ImageItem MapBackGroundImage;
        public BackgroundImageStyle BackgroundImageStyle = BackgroundImageStyle.Normal;
        public GridType MapGridType = GridType.Square;
        public int GridWidth = 1;
        public int GridHeight = 1;
        public int PixelsPerUnit = 120;
        public int MapWidth = 6;
        public int MapHeight = 4;
        public int MarginTop;
        public int MarginBottom;
        public int MarginLeft;
        public int MarginRight;
        public int GridLineWidth = 1;
        public int GridTransparency = 50;
        [XmlIgnore]
        public int CurrentLayer;

        public Shapes()
        {
        }

        /// <summary>
        /// A new map of one layer with the size, grid and background of a template.
        /// </summary>
        public Shapes(TerrainPropertiesList defaults)
        {
            if (defaults.MapWidth > 0) MapWidth = defaults.MapWidth;
            if (defaults.MapHeight > 0) MapHeight = defaults.MapHeight;
            if (defaults.GridWidth > 0) GridWidth = defaults.GridWidth;
            if (defaults.GridHeight > 0) GridHeight = defaults.GridHeight;
            if (defaults.BackGroundColor.ColorType != null) BackColor = defaults.BackGroundColor.ToColor();
            Layers.Add(new ShapeList { Name = "Layer 1" });
            SetGeneral();
        }

        [XmlIgnore]
        public Color BackColor { get { return _backColor; } set { _backColor = value; } }
        public XmlColor XmlBackColor { get { return new XmlColor(_backColor); } set { _backColor = value.ToColor(); } }
        [XmlIgnore]
        public Color GridColor { get { return _gridColor; } set { _gridColor = value; } }
        public XmlColor XmlGridColor { get { return new XmlColor(_gridColor); } set { _gridColor = value.ToColor(); } }
        [XmlIgnore]
        public Color HighlightColor { get { return _highlightColor; } set { _highlightColor = value; } }
        public XmlColor XmlHighlightColor { get { return new XmlColor(_highlightColor); } set { _highlightColor = value.ToColor(); } }

        public int MapPixelWidth { get { return MapWidth * PixelsPerUnit; } }
        public int MapPixelHeight { get { return MapHeight * PixelsPerUnit; } }

        public Pen GetGridPen()
        {
            return new Pen(Color.FromArgb((int)Math.Round(255 * (100 - GridTransparency) / 100.0), GridColor), GridLineWidth);
        }

        /// <summary>
        /// Points the statics of General that the shapes read at this map.
        /// </summary>
        public void SetGeneral()
        {
            General.Images = Images;
            General.MapBackColor = BackColor;
            General.MapBackGround = MapBackGroundImage == null ? null : MapBackGroundImage.image;
            General.HighlightColor = HighlightColor;
            General.pixelsPerUnit = PixelsPerUnit;
        }

        public void Draw(Graphics g, int dx, int dy, float zoom, Region mapRegion, Region marginRegion, Bitmap bitmap)
        {
            SetGeneral();
            int startPass = General.multiPassDraw;
            int passes = 1;
            if (startPass > 0)
                foreach (ShapeList layer in Layers)
                    foreach (Ele e in layer.list)
                        if (e is LinearTerrain)
                            passes = Math.Max(passes, ((LinearTerrain)e).Pens.Count);
            Region clip = g.Clip;
            for (int pass = startPass; pass <= (startPass == 0 ? 0 : passes); pass++)
            {
                General.multiPassDraw = pass;
                foreach (ShapeList layer in Layers)
                {
                    if (!layer.Visible) continue;
                    Region r = layer.DrawsInMargins ? marginRegion : mapRegion;
                    if (r != null) g.Clip = r;
                    foreach (Ele e in layer.list.OrderBy(e => e.DrawOrder))
                        e.Draw(g, dx, dy, zoom);
                    g.Clip = clip;
                }
            }
            General.multiPassDraw = startPass;
        }

        /// <summary>
        /// Adds a linear ("LINEAR") or area ("AREA") feature of the current terrain on the points
        /// to the current layer. With replace, the feature whose points these are goes.
        /// </summary>
        public Ele addTerrain(string terrainType, int x, int y, int x1, int y1, ArrayList a, bool replace)
        {
            ArrayList pts = new ArrayList();
            foreach (PointWr p in a)
                pts.Add(p.copy());
            Ele ele;
            if (terrainType == "LINEAR")
                ele = new LinearTerrain(x, y, x1, y1, pts);
            else
                ele = new AreaTerrain(x, y, x1, y1, pts, false);
            if (Layers.Count == 0) Layers.Add(new ShapeList());
            CurrentLayer = Math.Max(0, Math.Min(CurrentLayer, Layers.Count - 1));
            List<Ele> list = Layers[CurrentLayer].list;
            int index = list.Count;
            if (replace)
                foreach (ShapeList layer in Layers)
                {
                    Ele old = layer.list.Find(e => e is PointSet && ((PointSet)e).points == a);
                    if (old != null)
                    {
                        index = layer.list.IndexOf(old);
                        list = layer.list;
                        list.Remove(old);
                    }
                }
            list.Insert(index, ele);
            return ele;
        }

        public void afterLoad()
        {
            if (Images == null) Images = new ImageList();
            if (MapBackGroundImage != null) MapBackGroundImage = Images.Add(MapBackGroundImage);
            SetGeneral();
            foreach (ShapeList layer in Layers)
                foreach (Ele e in layer.list)
                    e.AfterLoad();
        }

        public List<Ele> getSelectedList()
        {
            List<Ele> selected = new List<Ele>();
            foreach (ShapeList layer in Layers)
                selected.AddRange(layer.list.Where(e => e.Selected));
            return selected;
        }
    }
}
