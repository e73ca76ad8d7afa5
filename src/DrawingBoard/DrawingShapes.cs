/*
 * The drawing shapes that maps and feature files hold beside the terrain: a line (Linea), a text
 * (Stext), a text in a box (BoxTesto), an ellipse (Ell), a rounded rectangle (RRect), an arc (Arc),
 * an image from the map's images (ImgBox) and a group of shapes (Group). Texts go through
 * General.MergeText while a mail merge runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml.Serialization;

namespace DrawingBoard
{
    /// <summary>
    /// A straight line from (X, Y) to (X1, Y1). It sets sonoUnaLinea, which AbstractSel copies when
    /// it builds a selection frame.
    /// </summary>
    [Serializable]
    public class Linea : Ele
    {
        public Linea()
        {
            sonoUnaLinea = true;
        }

        /// <summary>
        /// Creates the line already selected and calls endMoveRedim, so a move or resize that
        /// starts at once begins from these coordinates.
        /// </summary>
        public Linea(int x, int y, int x1, int y1) : this()
        {
            X = x; Y = y; X1 = x1; Y1 = y1;
            Selected = true;
            endMoveRedim();
        }

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            // Paints only when multiPassDraw is 1 or less, so every later pass of a multi-pass
            // draw skips this shape.
            if (General.multiPassDraw > 1) return;
            // A selected line is drawn red with alpha 120; otherwise it uses its own colour and
            // transparency. Map points become screen points as (X + dx) * zoom, so X = 10, dx = 5
            // and zoom = 2 give 30.
            Pen p = new Pen(Selected ? GetTransparency(Color.Red, 120) : GetTransparency(PenColor, AlphaTransparency), scaledPenWidth(zoom));
            p.DashStyle = DashStyle;
            g.DrawLine(p, (X + dx) * zoom, (Y + dy) * zoom, (X1 + dx) * zoom, (Y1 + dy) * zoom);
            p.Dispose();
        }

        /// <summary>
        /// Hit-tests in map coordinates, without zoom, by testing the point against the line's
        /// outline.
        /// </summary>
        public override bool contains(int x, int y)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(X, Y, X1, Y1);
            // The test pen is at least 10 wide, so even a thin line can be clicked within about 5
            // map units of its centre line.
            using (Pen p = new Pen(Color.Black, Math.Max(10, PenWidth)))
                return gp.IsOutlineVisible(x, y, p);
        }
    }

    [Serializable]
    public class Stext : Ele
    {
        public Stext()
        {
            rot = true;
            ShowBorder = false;
        }

        public Stext(int x, int y, int x1, int y1) : this()
        {
            X = x; Y = y; X1 = x1; Y1 = y1;
            Selected = true;
            endMoveRedim();
        }

        [Category("Lettering"), Description("The text; [[field]] is replaced by a mail merge")]
        public string Text { get; set; } = "Text";
        [Category("Lettering"), Description("Font name")]
        public string FontName { get; set; } = "Arial";
        [Category("Lettering"), Description("Font size")]
        public float FontSize { get; set; } = 12f;
        [Category("Layout"), Description("Rotation angle")]
        public int Rotation { get { return _rotation; } set { _rotation = value; } }

        /// <summary>
        /// A null Text counts as empty. During a mail merge, the text is passed through
        /// General.MergeText before it is drawn.
        /// </summary>
        protected string DrawnText
        {
            get { return General.IsMailMerge ? General.MergeText(Text ?? "") : Text ?? ""; }
        }

        /// <summary>
        /// Lays the text out as a path inside the scaled box, rotates that path by _rotation about
        /// the box centre, then fills it. RotHandle.move sets _rotation, and the Rotation property
        /// exposes it.
        /// </summary>
        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            if (General.multiPassDraw > 1) return;
            GraphicsPath gp = new GraphicsPath();
            using (FontFamily family = new FontFamily(FontName))
                gp.AddString(DrawnText, family, 0, FontSize * zoom, new RectangleF((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom), StringFormat.GenericDefault);
            Matrix m = new Matrix();
            // (X1 - X) / 2 is integer division, so X = 10, X1 = 31, dx = 0 and zoom = 1 give a
            // centre x of 20, not 20.5.
            m.RotateAt(_rotation, new PointF((X + dx + (X1 - X) / 2) * zoom, (Y + dy + (Y1 - Y) / 2) * zoom));
            gp.Transform(m);
            Brush b = new SolidBrush(Selected ? GetTransparency(Color.Red, 120) : GetTransparency(PenColor, AlphaTransparency));
            g.FillPath(b, gp);
            b.Dispose();
            gp.Dispose();
        }
    }

    [Serializable]
    public class BoxTesto : Stext
    {
        public BoxTesto()
        {
            ShowBorder = true;
        }

        public BoxTesto(int x, int y, int x1, int y1) : base(x, y, x1, y1)
        {
            ShowBorder = true;
        }

        /// <summary>
        /// Draws the box path first and the lettering on top of it.
        /// </summary>
        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            if (General.multiPassDraw > 1) return;
            GraphicsPath gp = new GraphicsPath();
            AddGp(gp, dx, dy, zoom);
            DrawPath(g, gp, dx, dy, zoom);
            // Selected is cleared around base.Draw so the text is filled in its own colour and not
            // red, and the flag is restored afterwards.
            bool selected = Selected;
            Selected = false;
            base.Draw(g, dx, dy, zoom);
            Selected = selected;
        }
    }

    [Serializable]
    public class Ell : Ele
    {
        public Ell()
        {
            rot = true;
        }

        public Ell(int x, int y, int x1, int y1) : this()
        {
            X = x; Y = y; X1 = x1; Y1 = y1;
            Selected = true;
            endMoveRedim();
        }

        [Category("Layout"), Description("Rotation angle")]
        public int Rotation { get { return _rotation; } set { _rotation = value; } }

        /// <summary>
        /// The ellipse fills the scaled bounding box. Subclasses override only this method to
        /// change the outline, and DrawPath paints it.
        /// </summary>
        public override void AddGp(GraphicsPath gp, int dx, int dy, float zoom)
        {
            gp.AddEllipse((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom);
        }

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            if (General.multiPassDraw > 1) return;
            GraphicsPath gp = new GraphicsPath();
            AddGp(gp, dx, dy, zoom);
            DrawPath(g, gp, dx, dy, zoom);
        }
    }

    [Serializable]
    public class RRect : Ell
    {
        public RRect()
        {
        }

        public RRect(int x, int y, int x1, int y1) : base(x, y, x1, y1)
        {
        }

        [Category("Appearance"), Description("Radius of the corners")]
        public int Radius { get; set; } = 10;

        /// <summary>
        /// Builds a closed rounded rectangle from four corner arcs, going clockwise from the
        /// top-left corner.
        /// </summary>
        public override void AddGp(GraphicsPath gp, int dx, int dy, float zoom)
        {
            float x = (X + dx) * zoom, y = (Y + dy) * zoom, w = (X1 - X) * zoom, h = (Y1 - Y) * zoom;
            // The corner diameter is 2 * Radius * zoom, capped at the smaller of |w| and |h| and
            // kept at least 1. With Radius 10, zoom 1, w 200 and h 15, d is 15.
            float d = Math.Max(1, Math.Min(Radius * 2 * zoom, Math.Min(Math.Abs(w), Math.Abs(h))));
            gp.AddArc(x, y, d, d, 180, 90);
            gp.AddArc(x + w - d, y, d, d, 270, 90);
            gp.AddArc(x + w - d, y + h - d, d, d, 0, 90);
            gp.AddArc(x, y + h - d, d, d, 90, 90);
            gp.CloseFigure();
        }
    }

    [Serializable]
    public class Arc : Ell
    {
        public Arc()
        {
        }

        public Arc(int x, int y, int x1, int y1) : base(x, y, x1, y1)
        {
        }

        [Category("Appearance"), Description("Angle where the arc starts")]
        public float StartAngle { get; set; }
        [Category("Appearance"), Description("Angle the arc sweeps")]
        public float SweepAngle { get; set; } = 90f;

        public override void AddGp(GraphicsPath gp, int dx, int dy, float zoom)
        {
            // Angles are in degrees, measured clockwise from the x-axis. Math.Max keeps the
            // ellipse's width and height at least 1, also when X1 < X or Y1 < Y.
            gp.AddArc((X + dx) * zoom, (Y + dy) * zoom, Math.Max(1, (X1 - X) * zoom), Math.Max(1, (Y1 - Y) * zoom), StartAngle, SweepAngle);
        }
    }

    [Serializable]
    public class ImgBox : Ell
    {
        /// <summary>
        /// Holds the image id read from XML until AfterLoad can look up the matching ImageItem.
        /// </summary>
        [XmlIgnore]
        public Guid _imageId;

        public ImgBox()
        {
        }

        public ImgBox(int x, int y, int x1, int y1) : base(x, y, x1, y1)
        {
        }

        [Category("Appearance"), Description("Image"), XmlIgnore,
         Editor(typeof(ImageTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ImageItem Image { get; set; }

        /// <summary>
        /// A missing image, or an Id of Guid.Empty, gives null. An empty or null value sets
        /// _imageId to Guid.Empty, and text that is not a Guid makes the Guid constructor throw.
        /// </summary>
        [Browsable(false)]
        public string ImageId
        {
            get { return Image != null && Image.Id != Guid.Empty ? Image.Id.ToString() : null; }
            set { _imageId = string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value); }
        }

        public override void AddGp(GraphicsPath gp, int dx, int dy, float zoom)
        {
            gp.AddRectangle(new RectangleF((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom));
        }

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            if (General.multiPassDraw > 1) return;
            if (Image != null && Image.image != null)
            {
                // The transform is saved and restored so that the translation and rotation do not
                // carry over to shapes drawn later.
                GraphicsState state = g.Save();
                g.TranslateTransform((X + dx + (X1 - X) / 2) * zoom, (Y + dy + (Y1 - Y) / 2) * zoom);
                g.RotateTransform(_rotation);
                // After moving the origin to the box centre and rotating, the image is drawn
                // centred on that origin, so it turns about its own middle.
                g.DrawImage(Image.image, -(X1 - X) / 2 * zoom, -(Y1 - Y) / 2 * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom);
                g.Restore(state);
            }
            // The border is drawn through Ell.Draw with Filled cleared, so only the rectangle
            // outline covers the image, and the flag is restored afterwards.
            if (ShowBorder || Selected)
            {
                bool filled = Filled;
                Filled = false;
                base.Draw(g, dx, dy, zoom);
                Filled = filled;
            }
        }

        public override void AfterLoad()
        {
            base.AfterLoad();
            // Turns the id read from XML back into the image from General.Images.
            if (_imageId != Guid.Empty)
                Image = General.Images.GetImageItem(_imageId);
        }
    }

    /// <summary>
    /// Shapes joined into one: they move with it, and when it is resized each side of each member
    /// follows its OnGrp*Res setting: Resize keeps its place in proportion, Move keeps its distance
    /// from the group's side, Nothing stays.
    /// </summary>
    [Serializable]
    public class Group : Ele
    {
        public List<Ele> objs = new List<Ele>();

        public Group()
        {
        }

        /// <summary>
        /// The group's box is the union of its members' boxes, taking min and max so a reversed box
        /// still counts. For members (10,10)-(50,40) and (30,60)-(5,20), the group is
        /// (5,10)-(50,60).
        /// </summary>
        public Group(List<Ele> members)
        {
            objs = members;
            X = members.Min(e => Math.Min(e.X, e.X1));
            Y = members.Min(e => Math.Min(e.Y, e.Y1));
            X1 = members.Max(e => Math.Max(e.X, e.X1));
            Y1 = members.Max(e => Math.Max(e.Y, e.Y1));
            // Only the group stays selected. endMoveRedim also runs on every member, which gives
            // Fit consistent start values.
            foreach (Ele e in objs) e.Selected = false;
            Selected = true;
            endMoveRedim();
        }

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            // Members are painted in ascending DrawOrder, and each one takes the group's Selected
            // flag, so the whole group is highlighted together.
            foreach (Ele e in objs.OrderBy(o => o.DrawOrder))
            {
                e.Selected = Selected;
                e.Draw(g, dx, dy, zoom);
            }
        }

        public override bool contains(int x, int y)
        {
            // An empty group never reports a hit.
            return objs.Any(e => e.contains(x, y));
        }

        public override Ele Copy()
        {
            Group g = (Group)base.Copy();
            // Replaces whatever member list base.Copy left with copies of each member, so the copy
            // and the original do not share members.
            g.objs = objs.Select(e => e.Copy()).ToList();
            return g;
        }

        public override void CopyFrom(Ele ele)
        {
            base.CopyFrom(ele);
            objs = ((Group)ele).objs.Select(e => e.Copy()).ToList();
            // Resets each copied member's start values, because Fit and zoom work from them.
            foreach (Ele e in objs) e.endMoveRedim();
        }

        /// <summary>
        /// The frame and each member receive the same arguments, so they move together.
        /// </summary>
        public override void move(int x, int y)
        {
            base.move(x, y);
            foreach (Ele e in objs) e.move(x, y);
        }

        public override void redim(int x, int y, string side)
        {
            base.redim(x, y, side);
            // Once the frame is resized, members follow according to their own OnGrp*Res settings.
            Fit(false);
        }

        /// <summary>
        /// Scales the group and all its members alike from its top left corner, by the change in
        /// width that x gives.
        /// </summary>
        public void zoom(int x)
        {
            // x is subtracted from the starting right edge. Y1 then keeps the starting aspect
            // ratio: with a start frame of (0,0)-(100,50) and a new Width of 200, Y1 becomes 0 +
            // 50 * 200 / 100 = 100.
            X1 = startX1 - x;
            Y1 = startY + (int)Math.Round((startY1 - startY) * (double)Width / Math.Max(1, startX1 - startX));
            // true makes every side of every member use Resize, so the members scale with the
            // group.
            Fit(true);
        }

        private void Fit(bool all)
        {
            foreach (Ele e in objs)
            {
                // Each side is placed from the member's start position, with the opposite side
                // given so that Move can find the member's centre.
                int x = Side(e.startX, e.startX1, startX, startX1, X, X1, all ? OnGroupResize.Resize : e.OnGrpXRes);
                int x1 = Side(e.startX1, e.startX, startX, startX1, X, X1, all ? OnGroupResize.Resize : e.OnGrpX1Res);
                int y = Side(e.startY, e.startY1, startY, startY1, Y, Y1, all ? OnGroupResize.Resize : e.OnGrpYRes);
                int y1 = Side(e.startY1, e.startY, startY, startY1, Y, Y1, all ? OnGroupResize.Resize : e.OnGrpY1Res);
                // Passes the start value minus the target value, the same form zoom uses for X1
                // (X1 = startX1 - x). NW is set first and SE second.
                e.redim(e.startX - x, e.startY - y, "NW");
                e.redim(e.startX1 - x1, e.startY1 - y1, "SE");
            }
        }

        /// <summary>
        /// Where one side v of a member goes (other is its opposite side) when the group goes from
        /// from..from1 to to..to1.
        /// </summary>
        private static int Side(int v, int other, int from, int from1, int to, int to1, OnGroupResize how)
        {
            // Maps the start frame onto the new frame in a straight line, with the divisor kept at
            // least 1 for a zero-width start. From 0..100 to 0..200, 30 maps to 60.
            Func<double, double> scale = p => to + (p - from) * (to1 - to) / Math.Max(1, from1 - from);
            switch (how)
            {
                case OnGroupResize.Resize:
                    return (int)Math.Round(scale(v));
                case OnGroupResize.Move:
                    // Keeps the member's size and moves it by the shift of its centre. With v = 30
                    // and other = 50, the centre 40 maps to 80, so v becomes 70.
                    double centre = (v + other) / 2.0;
                    return (int)Math.Round(v + scale(centre) - centre);
                default:
                    return v;
            }
        }

        /// <summary>
        /// The group's start values are fixed first, then each member's.
        /// </summary>
        public override void endMoveRedim()
        {
            base.endMoveRedim();
            foreach (Ele e in objs) e.endMoveRedim();
        }

        public override void AfterLoad()
        {
            // Members are restored before the group itself.
            foreach (Ele e in objs) e.AfterLoad();
            base.AfterLoad();
        }
    }
}
