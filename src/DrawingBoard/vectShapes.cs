/*
 * The canvas: it paints its map (Shapes) with the margins, the background, the grid and the frames
 * of the selected shapes at its Zoom, and turns the mouse into work on the map. With a terrain
 * entry chosen, clicks add points and a double-click ends the feature (with DrawFreehand a drag
 * adds them); with a symbol, a drawing shape or a plug-in chosen, a drag places it; with nothing
 * chosen, a click selects, a drag moves the selection or the handle under the mouse. Positions on
 * the map are in map pixels, the margins lying before the map's origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DrawingBoard
{
    /// <summary>
    /// Mouse handling drives the canvas. OnMouseDown records the press in _down and sets _dragging,
    /// and OnMouseMove and OnMouseUp act only while that flag is set, branching on CurrentItemType.
    /// Terrain points collect in _newPoints until EndFeature turns them into one element with
    /// s.addTerrain. Every new element goes through Added: it is selected alone, ItemAdded fires,
    /// and Selected reports the selection through ObjectSelected. _frames keeps one SelRect per
    /// element for painting and handle hits, and entries are dropped when an element is deleted or
    /// ungrouped. SetShapes must supply the map first, because the property setters dereference s
    /// directly.
    /// </summary>
    public class vectShapes : UserControl
    {
        /// <summary>
        /// The map being shown. It is null until SetShapes runs, and painting and the mouse
        /// handlers return early while it is null.
        /// </summary>
        public Shapes s;
        private float _zoom = 1f;
        /// <summary>
        /// Map-pixel points of the terrain feature being drawn, stored as boxed Points. EndFeature
        /// and SetShapes clear it.
        /// </summary>
        private ArrayList _newPoints = new ArrayList();
        /// <summary>
        /// Map point of the last left press. Drags pass press minus current position to move, so
        /// each call gets the whole offset since the press, not a step. For example, a press at
        /// (10,10) with the mouse now at (15,12) gives move(-5,-2).
        /// </summary>
        private Point _down;
        /// <summary>
        /// Last point added while drawing freehand, used to space the points apart.
        /// </summary>
        private Point _last;
        private bool _dragging;
        /// <summary>
        /// Resize handle grabbed at the press. It can be set only when exactly one element is
        /// selected, and it is cleared on release.
        /// </summary>
        private RedimHandle _handle;
        private Dictionary<Ele, SelRect> _frames = new Dictionary<Ele, SelRect>();

        public event ObjectSelected ObjectSelected;
        public event OptionChanged OptionChanged;
        public event ItemAdded ItemAdded;
        public event ItemRemoved ItemRemoved;

        /// <summary>What a press on the map does: ItemType.None selects.</summary>
        public ItemType CurrentItemType;
        /// <summary>The entry of that item: a terrain id, a symbol name, a shape type or a plug-in.</summary>
        public string CurrentItem;
        /// <summary>
        /// When true, terrain points are added while dragging and the release ends the feature.
        /// When false, each click adds a point and a double-click ends it.
        /// </summary>
        public bool DrawFreehand;
        private bool _wysiwyg;

        public vectShapes()
        {
            // Paints into an off-screen buffer, so the full repaint in OnPaint appears at once.
            DoubleBuffered = true;
            BackColor = SystemColors.AppWorkspace;
        }

        public bool WYSIWYG
        {
            get { return _wysiwyg; }
            // Repaints because OnPaint passes this flag to General.multiPassDraw.
            set { _wysiwyg = value; Invalidate(); }
        }

        public float Zoom
        {
            get { return _zoom; }
            set
            {
                // Zero or negative values are ignored, since ToMap divides by the zoom.
                if (value <= 0) return;
                _zoom = value;
                SetMapSize();
                Changed("Zoom");
            }
        }

        /// <summary>
        /// Each of these writes straight to the map and then calls Changed, which repaints and
        /// raises OptionChanged with the property's name.
        /// </summary>
        public int GridWidth { get { return s.GridWidth; } set { s.GridWidth = value; Changed("GridWidth"); } }
        public int GridHeight { get { return s.GridHeight; } set { s.GridHeight = value; Changed("GridHeight"); } }
        public GridType GridType { get { return s.MapGridType; } set { s.MapGridType = value; Changed("GridType"); } }
        public int MapWidth { get { return s.MapWidth; } set { s.MapWidth = value; Changed("MapWidth"); } }
        public int MapHeight { get { return s.MapHeight; } set { s.MapHeight = value; Changed("MapHeight"); } }
        public int PixelsPerUnit
        {
            get { return s.PixelsPerUnit; }
            set
            {
                if (value <= 0) return;
                s.PixelsPerUnit = value;
                SetMapSize();
                Changed("PixelsPerUnit");
            }
        }

        /// <summary>
        /// Repaints, then raises OptionChanged with the property name.
        /// </summary>
        private void Changed(string option)
        {
            Invalidate();
            if (OptionChanged != null) OptionChanged(this, new OptionEventArgs(option));
        }

        /// <summary>
        /// Sizes the canvas to the map and its margins at the zoom.
        /// </summary>
        public void SetMapSize()
        {
            // Canvas size is (map plus margins) times zoom, plus one pixel. For example, an
            // 800x600 map with 20-pixel margins at zoom 1.5 gives 840*1.5+1 = 1261 by 640*1.5+1 =
            // 961. The extra pixel fits the grid's far edge, which OnPaint clips one pixel wide.
            Size = new Size((int)((s.MapPixelWidth + s.MarginLeft + s.MarginRight) * _zoom) + 1,
                            (int)((s.MapPixelHeight + s.MarginTop + s.MarginBottom) * _zoom) + 1);
            Invalidate();
        }

        /// <summary>
        /// Shows another map.
        /// </summary>
        public void SetShapes(Shapes shapes)
        {
            s = shapes;
            s.SetGeneral();
            // Frames belong to the old map's elements and pending points to the old feature, so
            // both are cleared before the new map is shown.
            _frames.Clear();
            _newPoints.Clear();
            SetMapSize();
            Selected();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (s == null) return;
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The map area in control pixels: the margins and map size scaled by the zoom.
            RectangleF map = new RectangleF(s.MarginLeft * _zoom, s.MarginTop * _zoom, s.MapPixelWidth * _zoom, s.MapPixelHeight * _zoom);
            // The whole control is filled white first, so the margins stay white. Only the map
            // rectangle gets the map's BackColor.
            g.FillRectangle(Brushes.White, 0, 0, Width, Height);
            using (Brush b = new SolidBrush(s.BackColor))
                g.FillRectangle(b, map);
            if (s.MapBackGroundImage != null && s.MapBackGroundImage.image != null)
            {
                // Clipped so a tiled or oversized image never paints over the margins.
                g.SetClip(map);
                switch (s.BackgroundImageStyle)
                {
                    case BackgroundImageStyle.None:
                        break;
                    case BackgroundImageStyle.Stretch:
                        g.DrawImage(s.MapBackGroundImage.image, map);
                        break;
                    case BackgroundImageStyle.Tile:
                        using (TextureBrush tb = new TextureBrush(s.MapBackGroundImage.image))
                            g.FillRectangle(tb, map);
                        break;
                    default:
                        // Other styles place the image at the map origin at its own size times the
                        // zoom.
                        g.DrawImage(s.MapBackGroundImage.image, map.X, map.Y, s.MapBackGroundImage.image.Width * _zoom, s.MapBackGroundImage.image.Height * _zoom);
                        break;
                }
                g.ResetClip();
            }
            // Set only for this one Draw call and then reset to 0, so no other drawing sees it.
            General.multiPassDraw = _wysiwyg ? 1 : 0;
            s.Draw(g, s.MarginLeft, s.MarginTop, _zoom, new Region(map), new Region(new Rectangle(0, 0, Width, Height)), null);
            General.multiPassDraw = 0;
            // The clip is one pixel wider and taller than the map so grid lines on the right and
            // bottom edges are drawn.
            g.SetClip(new RectangleF(map.X, map.Y, map.Width + 1, map.Height + 1));
            // Grid spacing in map pixels is the cell count times PixelsPerUnit. For example,
            // GridWidth 2 with 25 pixels per unit gives 50 map pixels, or 75 on screen at zoom
            // 1.5.
            Grid.DrawGrid(g, s.GridWidth * s.PixelsPerUnit, s.GridHeight * s.PixelsPerUnit, s.MapPixelWidth, s.MapPixelHeight,
                s.MapGridType, _zoom, s.MarginLeft, s.MarginTop, s.GetGridPen());
            g.ResetClip();
            // Frames are painted after the map and grid so they sit on top.
            foreach (Ele ele in s.getSelectedList())
                Frame(ele).Draw(g, s.MarginLeft, s.MarginTop, _zoom);
            if (_newPoints.Count > 0)
            {
                // Map points become control points as (p + margin) * zoom. For example, (100,40)
                // with margins of 20 at zoom 2 becomes (240,120).
                PointF[] pts = _newPoints.Cast<Point>().Select(p => new PointF((p.X + s.MarginLeft) * _zoom, (p.Y + s.MarginTop) * _zoom)).ToArray();
                // Lines need at least two points. Every point also gets a 4x4 red square centred
                // on it.
                if (pts.Length > 1) g.DrawLines(Pens.Red, pts);
                foreach (PointF p in pts) g.FillRectangle(Brushes.Red, p.X - 2, p.Y - 2, 4, 4);
            }
        }

        /// <summary>
        /// Creates a SelRect the first time an element needs one and reuses it afterwards.
        /// </summary>
        private SelRect Frame(Ele ele)
        {
            SelRect frame;
            if (!_frames.TryGetValue(ele, out frame))
                _frames[ele] = frame = new SelRect(ele);
            return frame;
        }

        private Point ToMap(Point p)
        {
            // The inverse of the paint transform, rounded to whole pixels. For example, control
            // point (240,120) at zoom 2 with margins of 20 gives (100,40). Points in the margins
            // come out negative.
            return new Point((int)Math.Round(p.X / _zoom) - s.MarginLeft, (int)Math.Round(p.Y / _zoom) - s.MarginTop);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes focus so ProcessCmdKey receives the Delete key.
            Focus();
            if (s == null || e.Button != MouseButtons.Left) return;
            // _last is reset so freehand spacing is measured from the press.
            _down = _last = ToMap(e.Location);
            _dragging = true;
            if (CurrentItemType == ItemType.Linear || CurrentItemType == ItemType.Area)
            {
                // A press on the same point as the last one, such as the second click of a
                // double-click, adds no duplicate point.
                if (_newPoints.Count == 0 || !_newPoints[_newPoints.Count - 1].Equals(_down))
                    _newPoints.Add(_down);
                Invalidate();
                return;
            }
            // Symbols, drawing shapes and plug-ins need only _down here. They are placed on
            // release.
            if (CurrentItemType != ItemType.None) return;
            List<Ele> selected = s.getSelectedList();
            _handle = selected.Count == 1 ? Frame(selected[0]).HandleAt(_down.X, _down.Y, _zoom) : null;
            if (_handle != null)
            {
                _handle.endMoveRedim();
                selected[0].endMoveRedim();
                // Returning here skips hit-testing, so grabbing a handle never changes the
                // selection.
                return;
            }
            // A press on empty map clears the selection. A press on an unselected element replaces
            // the selection unless Shift or Ctrl is held, in which case it adds to it. A press on
            // an element already selected keeps the whole selection, so it can be dragged
            // together.
            Ele hit = Hit(_down);
            bool add = (ModifierKeys & (Keys.Shift | Keys.Control)) != 0;
            if (hit == null || (!hit.Selected && !add))
                foreach (Ele ele in selected) ele.Selected = false;
            if (hit != null && !hit.Selected)
            {
                hit.Selected = true;
                hit.Select();
            }
            foreach (Ele ele in s.getSelectedList()) ele.endMoveRedim();
            // Reports the selection even when a plain click did not change it.
            Selected();
        }

        private Ele Hit(Point p)
        {
            // Finds the topmost element under the point. Layers are searched from last to first,
            // and within a layer from the highest DrawOrder down. Hidden layers are skipped.
            for (int i = s.Layers.Count - 1; i >= 0; i--)
                if (s.Layers[i].Visible)
                    foreach (Ele ele in s.Layers[i].list.OrderByDescending(x => x.DrawOrder))
                        if (ele.contains(p.X, p.Y))
                            return ele;
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_dragging || s == null) return;
            Point p = ToMap(e.Location);
            if ((CurrentItemType == ItemType.Linear || CurrentItemType == ItemType.Area) && DrawFreehand)
            {
                // A point is added only when its Manhattan distance from the last one exceeds 4
                // map pixels. From (10,10), the point (13,11) has distance 4 and is skipped, while
                // (13,12) has distance 5 and is added.
                if (Math.Abs(p.X - _last.X) + Math.Abs(p.Y - _last.Y) > 4)
                {
                    _newPoints.Add(p);
                    _last = p;
                    Invalidate();
                }
            }
            else if (CurrentItemType == ItemType.None)
            {
                // A grabbed handle resizes one element. Otherwise every selected element moves by
                // the offset from the press.
                if (_handle != null)
                    _handle.move(_down.X - p.X, _down.Y - p.Y);
                else
                    foreach (Ele ele in s.getSelectedList())
                        ele.move(_down.X - p.X, _down.Y - p.Y);
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_dragging || s == null) return;
            _dragging = false;
            Point p = ToMap(e.Location);
            if (CurrentItemType == ItemType.Linear || CurrentItemType == ItemType.Area)
            {
                // In click mode the release does nothing more: the point was added at the press,
                // and a double-click ends the feature.
                if (DrawFreehand) EndFeature();
                return;
            }
            if (CurrentItemType == ItemType.None)
            {
                foreach (Ele ele in s.getSelectedList()) ele.endMoveRedim();
                _handle = null;
                // A release at the press point raises nothing, because the press already called
                // Selected.
                if (p != _down) Selected();
                return;
            }
            // The rectangle is normalised, so dragging in any direction gives the same box. A box
            // under 4 map pixels wide or high places nothing, so a click alone adds no item.
            Rectangle r = Rectangle.FromLTRB(Math.Min(p.X, _down.X), Math.Min(p.Y, _down.Y), Math.Max(p.X, _down.X), Math.Max(p.Y, _down.Y));
            if (r.Width < 4 || r.Height < 4) return;
            // Linea gets the endpoints in drag order so the line keeps its direction. Other items
            // get the normalised rectangle.
            Ele added = CurrentItem == "Linea" ? new Linea(_down.X, _down.Y, p.X, p.Y) : NewItem(r);
            if (added != null) Add(added);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (CurrentItemType == ItemType.Linear || CurrentItemType == ItemType.Area)
                EndFeature();
        }

        /// <summary>
        /// Ends the feature being drawn and puts it into the current layer.
        /// </summary>
        public void EndFeature()
        {
            // The points are copied and cleared before the checks, so a feature that fails the
            // checks is discarded too. Fewer than two points, or no current terrain entry, adds
            // nothing.
            List<Point> pts = _newPoints.Cast<Point>().ToList();
            _newPoints.Clear();
            Invalidate();
            if (pts.Count < 2 || General.DefaultProperties.CurrentTerrain == null) return;
            // The feature's origin is the minimum corner and its points are stored relative to it.
            // For example, (30,50) and (70,20) give origin (30,20), relative points (0,30) and
            // (40,0), and a box ending at (70,50).
            int x = pts.Min(p => p.X), y = pts.Min(p => p.Y);
            ArrayList rel = new ArrayList(pts.Select(p => new PointWr(p.X - x, p.Y - y)).ToList());
            Ele ele = s.addTerrain(CurrentItemType == ItemType.Linear ? "LINEAR" : "AREA", x, y, pts.Max(p => p.X), pts.Max(p => p.Y), rel, false);
            Added(ele);
        }

        private Ele NewItem(Rectangle r)
        {
            switch (CurrentItemType)
            {
                case ItemType.Symbol:
                    // A symbol that fails to load yields null, and OnMouseUp then adds nothing.
                    SymbolProperties sp = General.LoadSymbol(CurrentItem);
                    return sp == null ? null : new Symbol(r.X, r.Y, r.Right, r.Bottom, sp, sp.units, s.PixelsPerUnit);
                case ItemType.Object:
                    return new MilitarySymbol(r.X, r.Y, r.Right, r.Bottom);
                case ItemType.Drawing:
                    // The shape name is resolved as a class in this namespace. That class needs a
                    // constructor taking four ints, or Activator throws.
                    return (Ele)Activator.CreateInstance(Type.GetType("DrawingBoard." + CurrentItem), r.X, r.Y, r.Right, r.Bottom);
                case ItemType.Stamp:
                    return new PluginShape(r.X, r.Y, r.Right, r.Bottom, CurrentItem);
            }
            return null;
        }

        /// <summary>
        /// Puts a new element into the current layer, selected alone.
        /// </summary>
        public void Add(Ele ele)
        {
            // Creates a layer when the map has none, then clamps CurrentLayer into range. For
            // example, 5 with three layers becomes 2, and -1 becomes 0.
            if (s.Layers.Count == 0) s.Layers.Add(new ShapeList());
            s.CurrentLayer = Math.Max(0, Math.Min(s.CurrentLayer, s.Layers.Count - 1));
            s.Layers[s.CurrentLayer].list.Add(ele);
            Added(ele);
        }

        private void Added(Ele ele)
        {
            // Clears the old selection so the new element ends up selected alone before ItemAdded
            // and ObjectSelected are raised.
            foreach (Ele other in s.getSelectedList()) other.Selected = false;
            ele.Selected = true;
            ele.Select();
            if (ItemAdded != null) ItemAdded(this, new ItemAddedEventArgs(ele));
            Selected();
        }

        /// <summary>
        /// Tells the window what is selected and repaints.
        /// </summary>
        public void Selected()
        {
            Invalidate();
            if (ObjectSelected != null) ObjectSelected(this, new PropertyEventArgs(s.getSelectedList().ToArray()));
        }

        public void DeleteSelected()
        {
            // Each selected element is removed from every layer, its frame is dropped, and
            // ItemRemoved is raised for it. Selected then reports the new selection.
            foreach (Ele ele in s.getSelectedList())
            {
                foreach (ShapeList layer in s.Layers) layer.list.Remove(ele);
                _frames.Remove(ele);
                if (ItemRemoved != null) ItemRemoved(this, new ItemRemovedEventArgs(ele));
            }
            Selected();
        }

        /// <summary>
        /// Puts each selected element back as it was when it was selected.
        /// </summary>
        public void Undo()
        {
            // Elements with no undoEle are left as they are.
            foreach (Ele ele in s.getSelectedList())
                if (ele.undoEle != null)
                    ele.CopyFrom(ele.undoEle);
            Selected();
        }

        public void GroupSelected()
        {
            List<Ele> members = s.getSelectedList();
            // Grouping needs at least two elements. The members leave every layer, and the group
            // goes into the current layer through Add, which selects it alone.
            if (members.Count < 2) return;
            foreach (ShapeList layer in s.Layers) layer.list.RemoveAll(members.Contains);
            Add(new Group(members));
        }

        public void UngroupSelected()
        {
            foreach (Group group in s.getSelectedList().OfType<Group>())
                foreach (ShapeList layer in s.Layers)
                {
                    // The group is replaced at its own index by its members, so they keep its
                    // place in the drawing order. Each member then becomes selected.
                    int i = layer.list.IndexOf(group);
                    if (i < 0) continue;
                    layer.list.RemoveAt(i);
                    layer.list.InsertRange(i, group.objs);
                    _frames.Remove(group);
                    foreach (Ele ele in group.objs) ele.Selected = true;
                }
            Selected();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Delete is handled here so it works while the canvas has focus. Returning true marks
            // the key as handled.
            if (keyData == Keys.Delete)
            {
                DeleteSelected();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
