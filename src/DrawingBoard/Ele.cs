/*
 * The base of every shape on the map. An element keeps two corners (X, Y and X1, Y1), its pen,
 * fill and transparency, its draw order and what it does when a group around it is resized. A
 * move or resize works from the corners stored by endMoveRedim, so a drag can be applied again and
 * again from the same start. The look is saved by XmlSerializer through the Xml colour properties
 * and by BinaryFormatter through the fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace DrawingBoard
{
    [Serializable]
    public class Ele
    {
        private int _x, _y, _x1, _y1;
        private Color _penColor = Color.Black;
        private float _penWidth = 1f;
        private DashStyle _dashStyle = DashStyle.Solid;
        private Color _fillColor = Color.White;
        private Color _gradientColor = Color.White;
        protected internal int _rotation;
        protected int _transparency;

        [XmlIgnore, Browsable(false)]
        public Ele undoEle;
        [XmlIgnore, Browsable(false)]
        public bool rot;
        [Browsable(false)]
        public bool sonoUnaLinea;

        protected internal int startX, startY, startX1, startY1;

        public Ele()
        {
        }

        [Category("Layout")]
        public int X { get { return _x; } set { _x = value; } }
        [Category("Layout")]
        public int Y { get { return _y; } set { _y = value; } }
        [Category("Layout")]
        public int X1 { get { return _x1; } set { _x1 = value; } }
        [Category("Layout")]
        public int Y1 { get { return _y1; } set { _y1 = value; } }

        [XmlIgnore, Browsable(false)]
        public int Width { get { return _x1 - _x; } }
        [XmlIgnore, Browsable(false)]
        public int Height { get { return _y1 - _y; } }
        [XmlIgnore, Browsable(false)]
        public int PosX { get { return _x; } }
        [XmlIgnore, Browsable(false)]
        public int PosY { get { return _y; } }

        [Category("1"), Description("Name")]
        public string Name { get; set; }

        [XmlIgnore, Browsable(false)]
        public bool Selected { get; set; }

        [Category("Appearance"), Description("Pen Color"), XmlIgnore]
        public Color PenColor { get { return _penColor; } set { _penColor = value; } }
        [Browsable(false)]
        public XmlColor XmlPenColor
        {
            get { return new XmlColor(_penColor); }
            set { _penColor = value.ToColor(); }
        }

        [Category("Appearance"), Description("Pen Width")]
        public float PenWidth { get { return _penWidth; } set { _penWidth = value; } }

        [Category("Appearance"), Description("Dash Style")]
        public DashStyle DashStyle { get { return _dashStyle; } set { _dashStyle = value; } }

        [Category("Appearance"), Description("Fill Color"), XmlIgnore]
        public Color FillColor { get { return _fillColor; } set { _fillColor = value; } }
        [Browsable(false)]
        public XmlColor XmlFillColor
        {
            get { return new XmlColor(_fillColor); }
            set { _fillColor = value.ToColor(); }
        }

        [Category("Appearance"), Description("Filled")]
        public bool Filled { get; set; }

        [Category("Appearance"), Description("Show Border")]
        public bool ShowBorder { get; set; } = true;

        [Category("Appearance"), Description("Transparency in percent")]
        public int Transparency
        {
            get { return _transparency; }
            set { _transparency = Math.Max(0, Math.Min(100, value)); }
        }

        /// <summary>
        /// Transparency as an alpha value: 0 percent is 255, 100 percent is 0.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public int AlphaTransparency
        {
            get { return (int)Math.Round(255 * (100 - _transparency) / 100.0); }
            set { Transparency = (int)Math.Round((255 - value) * 100 / 255.0); }
        }

        [Category("Layout"), Description("Lower numbers are drawn first")]
        public int DrawOrder { get; set; }

        [Category("Gradient"), Description("Fill with a gradient from FillColor to GradientColor")]
        public bool UseGradient { get; set; }
        [Category("Gradient"), Description("Second color of the gradient"), XmlIgnore]
        public Color GradientColor { get { return _gradientColor; } set { _gradientColor = value; } }
        [Browsable(false)]
        public XmlColor XmlGradientColor
        {
            get { return new XmlColor(_gradientColor); }
            set { _gradientColor = value.ToColor(); }
        }
        [Category("Gradient"), Description("Angle of the gradient")]
        public float GradientAngle { get; set; }

        [Category("Group"), Description("What the left side does when its group is resized")]
        public OnGroupResize OnGrpXRes { get; set; }
        [Category("Group"), Description("What the right side does when its group is resized")]
        public OnGroupResize OnGrpX1Res { get; set; }
        [Category("Group"), Description("What the top does when its group is resized")]
        public OnGroupResize OnGrpYRes { get; set; }
        [Category("Group"), Description("What the bottom does when its group is resized")]
        public OnGroupResize OnGrpY1Res { get; set; }

        [Category("1"), Description("Object Type")]
        public virtual string ObjectType
        {
            get { return GetType().Name; }
        }

        public void copyGradprop(Ele from)
        {
            UseGradient = from.UseGradient;
            GradientColor = from.GradientColor;
            GradientAngle = from.GradientAngle;
            DrawOrder = from.DrawOrder;
            Name = from.Name;
        }

        public void copyStdProp(Ele from, Ele to)
        {
            to.X = from.X;
            to.Y = from.Y;
            to.X1 = from.X1;
            to.Y1 = from.Y1;
            to.PenColor = from.PenColor;
            to.PenWidth = from.PenWidth;
            to.DashStyle = from.DashStyle;
            to.FillColor = from.FillColor;
            to.Filled = from.Filled;
            to.ShowBorder = from.ShowBorder;
            to.Transparency = from.Transparency;
            to._rotation = from._rotation;
            to.sonoUnaLinea = from.sonoUnaLinea;
            to.OnGrpXRes = from.OnGrpXRes;
            to.OnGrpX1Res = from.OnGrpX1Res;
            to.OnGrpYRes = from.OnGrpYRes;
            to.OnGrpY1Res = from.OnGrpY1Res;
            to.copyGradprop(from);
            to.endMoveRedim();
        }

        public float scaledPenWidth(float zoom)
        {
            if (zoom < 0.1f)
                zoom = 0.1f;
            return PenWidth * zoom;
        }

        public Color GetTransparency(Color c, int alpha)
        {
            return Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), c);
        }

        /// <summary>
        /// The fill brush of a filled element: its FillColor at its transparency, or a gradient
        /// over its rectangle. An element that is not filled has none.
        /// </summary>
        protected virtual Brush getBrush(int dx, int dy, float zoom)
        {
            if (!Filled)
                return null;
            Color c = GetTransparency(FillColor, AlphaTransparency);
            if (!UseGradient || Width == 0 || Height == 0)
                return new SolidBrush(c);
            RectangleF r = new RectangleF((Math.Min(X, X1) + dx) * zoom, (Math.Min(Y, Y1) + dy) * zoom,
                Math.Abs(Width) * zoom + 1, Math.Abs(Height) * zoom + 1);
            return new LinearGradientBrush(r, c, GetTransparency(GradientColor, AlphaTransparency), GradientAngle);
        }

        protected virtual void GetDefaultProperties(TerrainProperties defaultProperties)
        {
        }

        public virtual void Draw(Graphics g, int dx, int dy, float zoom)
        {
        }

        /// <summary>
        /// Fills and outlines a path of the element, turned by its rotation about its centre; a
        /// selected element is outlined in translucent red.
        /// </summary>
        protected void DrawPath(Graphics g, GraphicsPath gp, int dx, int dy, float zoom)
        {
            Matrix m = new Matrix();
            m.RotateAt(_rotation, new PointF((X + dx + (X1 - X) / 2) * zoom, (Y + dy + (Y1 - Y) / 2) * zoom));
            gp.Transform(m);
            Brush b = getBrush(dx, dy, zoom);
            if (b != null)
            {
                g.FillPath(b, gp);
                b.Dispose();
            }
            Pen p = new Pen(Selected ? GetTransparency(Color.Red, 120) : PenColor, scaledPenWidth(zoom) + (Selected ? 1 : 0));
            p.DashStyle = DashStyle;
            if (ShowBorder || Selected || b == null)
                g.DrawPath(p, gp);
            p.Dispose();
            gp.Dispose();
        }

        public virtual Ele Copy()
        {
            Ele e = (Ele)MemberwiseClone();
            e.undoEle = null;
            return e;
        }

        /// <summary>
        /// Puts back the look and place of another element, the undo copy taken by Select.
        /// </summary>
        public virtual void CopyFrom(Ele ele)
        {
            copyStdProp(ele, this);
        }

        public virtual void Select()
        {
            undoEle = Copy();
        }

        public virtual void AddGp(GraphicsPath gp, int dx, int dy, float zoom)
        {
            gp.AddRectangle(new RectangleF((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom));
        }

        /// <summary>
        /// Moves the element by the distance from where the move started: x and y are taken
        /// from the corners stored by endMoveRedim.
        /// </summary>
        public virtual void move(int x, int y)
        {
            X = startX - x;
            Y = startY - y;
            X1 = startX1 - x;
            Y1 = startY1 - y;
        }

        /// <summary>
        /// Sets the corners from the stored start: the named sides (N, S, E, W or corners) are moved
        /// by x and y; the element then adjusts what it holds inside to the new size.
        /// </summary>
        public virtual void redim(int x, int y, string side)
        {
            if (side.Contains("W")) X = startX - x;
            if (side.Contains("E")) X1 = startX1 - x;
            if (side.Contains("N")) Y = startY - y;
            if (side.Contains("S")) Y1 = startY1 - y;
        }

        public virtual void endMoveRedim()
        {
            startX = X;
            startY = Y;
            startX1 = X1;
            startY1 = Y1;
        }

        public virtual void AfterLoad()
        {
            endMoveRedim();
        }

        public virtual bool contains(int x, int y)
        {
            return new Rectangle(Math.Min(X, X1), Math.Min(Y, Y1), Math.Abs(Width) + 1, Math.Abs(Height) + 1).Contains(x, y);
        }
    }
}
