/*
 * A poly-line or polygon: its points (PointWr) are kept relative to X, Y, so a move only changes
 * the corners, while a resize scales the points from where the resize started. LinearTerrain and
 * AreaTerrain draw themselves; a plain PointSet draws its line with its pen.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace DrawingBoard
{
    /// <summary>
    /// Plain X, Y pair that XmlSerializer can read and write; the parameterless constructor is the
    /// one it uses.
    /// </summary>
    [Serializable]
    public class PointWr
    {
        public PointWr()
        {
        }

        public PointWr(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }

        /// <summary>
        /// Builds a new Point on each read, so changing the returned Point leaves this PointWr
        /// unchanged.
        /// </summary>
        [XmlIgnore]
        public Point point { get { return new Point(X, Y); } }

        /// <summary>
        /// Copy, CopyFrom and endMoveRedim use this so that two lists never share one PointWr;
        /// redim writes into points in place, and a shared instance would change the snapshot along
        /// with it.
        /// </summary>
        public PointWr copy()
        {
            return new PointWr(X, Y);
        }
    }

    [Serializable]
    public class PointSet : Ele
    {
        /// <summary>
        /// Only the Points property below is serialized; this field is XmlIgnore so the list is not
        /// written twice.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public ArrayList points = new ArrayList();
        /// <summary>
        /// Copies of points taken by endMoveRedim, the base that redim scales from; it stays null
        /// until endMoveRedim has run, so redim needs that call first.
        /// </summary>
        private ArrayList startPoints;
        protected bool _curved;
        protected float _tension = 0.5f;
        private bool _closed;

        public PointSet()
        {
        }

        /// <summary>
        /// Keeps the list a itself rather than a copy (addTerrain copies before passing it), then
        /// takes the resize snapshot.
        /// </summary>
        public PointSet(int x, int y, int x1, int y1, ArrayList a)
        {
            X = x;
            Y = y;
            X1 = x1;
            Y1 = y1;
            points = a;
            endMoveRedim();
        }

        [Browsable(false), XmlArrayItem(typeof(PointWr))]
        public ArrayList Points { get { return points; } set { points = value; } }

        [Category("Appearance"), Description("The last point joins the first")]
        public bool Closed { get { return _closed; } set { _closed = value; } }

        [Category("Appearance"), Description("Drawn as a curve through the points")]
        public bool Curved { get { return _curved; } set { _curved = value; } }

        [Category("Appearance"), Description("How far the curve bends")]
        public float Tension { get { return _tension; } set { _tension = value; } }

        [Category("Layout"), Description("Rotation angle")]
        public int Rotation { get { return _rotation; } set { _rotation = value; } }

        /// <summary>
        /// Splits the template fill colour into an opaque FillColor and its alpha in
        /// AlphaTransparency: a fill of ARGB(128, 0, 128, 0) gives FillColor ARGB(255, 0, 128, 0)
        /// and AlphaTransparency 128.
        /// </summary>
        protected override void GetDefaultProperties(TerrainProperties defaultProperties)
        {
            Color fill = defaultProperties.FillColor.ToColor();
            PenColor = defaultProperties.BorderColor.ToColor();
            PenWidth = defaultProperties.BorderWidth;
            FillColor = Color.FromArgb(255, fill);
            AlphaTransparency = fill.A;
            Filled = defaultProperties.Filled;
            Closed = defaultProperties.Closed;
            Curved = defaultProperties.Curved;
            ShowBorder = defaultProperties.ShowBorder;
            DrawOrder = defaultProperties.DrawOrder;
        }

        /// <summary>
        /// Nothing is drawn on multi-pass passes above 1 or with fewer than two points; with X=100,
        /// Y=50, dx=dy=0 and zoom 2, point (5, 3) lands at (210, 106); a polygon needs Closed and
        /// at least three points, otherwise the points are drawn as open lines.
        /// </summary>
        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            if (General.multiPassDraw > 1 || points.Count < 2) return;
            PointF[] pts = new PointF[points.Count];
            int i = 0;
            foreach (PointWr p in points)
                pts[i++] = new PointF((p.X + X + dx) * zoom, (p.Y + Y + dy) * zoom);
            Pen pen = new Pen(Selected ? GetTransparency(Color.Red, 120) : PenColor, scaledPenWidth(zoom));
            pen.DashStyle = DashStyle;
            if (Closed && pts.Length > 2)
                g.DrawPolygon(pen, pts);
            else
                g.DrawLines(pen, pts);
            pen.Dispose();
        }

        /// <summary>
        /// Replaces the list the base copy holds with copies of each point, so moving the copy
        /// leaves this shape's points alone.
        /// </summary>
        public override Ele Copy()
        {
            PointSet p = (PointSet)base.Copy();
            p.points = new ArrayList();
            foreach (PointWr w in points)
                p.points.Add(w.copy());
            return p;
        }

        /// <summary>
        /// Takes copies of the other shape's points and its rotation before the base copies the
        /// common properties.
        /// </summary>
        public override void CopyFrom(Ele ele)
        {
            PointSet from = (PointSet)ele;
            points = new ArrayList();
            foreach (PointWr w in from.points)
                points.Add(w.copy());
            Rotation = from.Rotation;
            base.CopyFrom(ele);
        }

        /// <summary>
        /// Each point is rescaled from its snapshot by new size over size at start, in integer
        /// arithmetic: a start width of 100, a new Width of 50 and a start X of 40 give 20. A zero
        /// start width or height keeps the snapshot value, and the loop stops at the shorter of the
        /// two lists.
        /// </summary>
        public override void redim(int x, int y, string side)
        {
            base.redim(x, y, side);
            int w = startX1 - startX, h = startY1 - startY;
            for (int i = 0; i < points.Count && i < startPoints.Count; i++)
            {
                PointWr from = (PointWr)startPoints[i];
                PointWr to = (PointWr)points[i];
                to.X = w == 0 ? from.X : from.X * Width / w;
                to.Y = h == 0 ? from.Y : from.Y * Height / h;
            }
        }

        /// <summary>
        /// Snapshot of the points once a move or resize ends, so the next resize scales from here
        /// and not from the first shape.
        /// </summary>
        public override void endMoveRedim()
        {
            base.endMoveRedim();
            startPoints = new ArrayList();
            foreach (PointWr w in points)
                startPoints.Add(w.copy());
        }
    }
}
