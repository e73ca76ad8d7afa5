/*
 * Defines a rotatable rectangle shape and a viewport built on it. Rect keeps two corners and draws
 * itself as a path turned by Rotation about its centre. It can be copied whole, and a copy is kept
 * as the undo state when it is selected. ViewPort reuses that drawing but shows only on the first
 * pass or when marked for export, and it reports its Name as its text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DrawingBoard
{
    [Serializable()]
    public class Rect : Ele
    {
        public Rect() : base()
        {
            rot = true;
        }
        /// <summary>
        /// The corner constructor starts the shape selected, finishes its move or resize, and
        /// resets the rotation to zero.
        /// </summary>
        public Rect(int x, int y, int x1, int y1)
        {
            X = x;
            Y = y;
            X1 = x1;
            Y1 = y1;
            Selected = true;
            endMoveRedim();
            Rotation = 0;
            rot = true;
        }


        [Description("Rectangle"), Category("1")]
        public string ObjectType
        {
            get { return "Rectangle"; }
        }

        [Description("Rotation angle"), Category("Layout")]
        public int Rotation
        {
            get { return this._rotation; }
            set { this._rotation = value; }
        }


        /// <summary>
        /// Copies the rectangle.
        /// </summary>
        public override Ele Copy()
        {

            // The copy is always a Rect, even when made from a ViewPort, and it starts selected
            // because its constructor selects it. The style, rotation, group values and gradient
            // settings are then copied across.
            Rect r = new Rect(this.X, this.Y, this.X1, this.Y1);
            r.PenColor = this.PenColor;
            r.PenWidth = this.PenWidth;
            r.FillColor = this.FillColor;
            r.Filled = this.Filled;
            r.DashStyle = this.DashStyle;
            r.Transparency = this.Transparency;
            r.sonoUnaLinea = this.sonoUnaLinea;
            r.Rotation = this.Rotation;
            r.ShowBorder = this.ShowBorder;
            r.OnGrpXRes = this.OnGrpXRes;
            r.OnGrpX1Res = this.OnGrpX1Res;
            r.OnGrpYRes = this.OnGrpYRes;
            r.OnGrpY1Res = this.OnGrpY1Res;

            r.copyGradprop(this);


            return r;


        }

        public override void CopyFrom(Ele ele)
        {
            copyStdProp(ele, this);
            // ele must be a Rect or a subclass of it, or the cast throws.
            this.Rotation = ((Rect)ele).Rotation;
        }

        public override void Select()
        {
            // The copy taken at selection becomes the undo state.
            undoEle = this.Copy();
        }

        public override void AddGp(GraphicsPath gp, int dx, int dy, float zoom)
        {
            // Adds the rectangle without its rotation, offset by dx and dy and then scaled.
            gp.AddRectangle(new RectangleF((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom));
        }


        /// <summary>
        /// Draws the rectangle at the specified origin, using the specified zoom.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        /// <param name="zoom">The zoom.</param>
        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            // Draws only while multiPassDraw is 0 or 1.
            if (General.multiPassDraw > 1) return;
            Brush b = getBrush(dx, dy, zoom);



            Pen p = new Pen(PenColor, scaledPenWidth(zoom));
            p.DashStyle = DashStyle;
            if (Selected)
            {


                // A selected rectangle is outlined in translucent red, one unit wider.
                p.Color = Color.Red;
                p.Color = GetTransparency(p.Color, 120);


                p.Width = p.Width + 1;


            }

            GraphicsPath gp = new GraphicsPath();


            gp.AddRectangle(new RectangleF((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom));

            Matrix matrix = new Matrix();
            // Rotates about the centre, where the half size uses integer division: with X 10, X1
            // 31, dx 0 and zoom 2, the centre x is (10 + 10) × 2 = 40.
            matrix.RotateAt(Rotation, new PointF(((X + dx + (X1 - X) / 2) * zoom), ((Y + dy + (Y1 - Y) / 2) * zoom)));
            gp.Transform(matrix);
            matrix.Dispose();

            // Filled shapes draw a border only when ShowBorder is set, while unfilled shapes
            // always draw the outline.
            if (Filled)
            {

                g.FillPath(b, gp);
                if (ShowBorder) g.DrawPath(p, gp);
            }
            else g.DrawPath(p, gp);

            gp.Dispose();
            p.Dispose();
            // The brush is disposed only when it is not null.
            if (b != null) b.Dispose();


        }

    }

    public class ViewPort : Rect
    {
        public ViewPort() : base()
        {
            rot = true;
        }

        private  bool _DrawOnExport = false;

        public bool DrawOnExport
        {
            get { return _DrawOnExport; }
            set { _DrawOnExport = value; }
        }
        public ViewPort(int x, int y, int x1, int y1)
        {
            X = x;
            Y = y;
            X1 = x1;
            Y1 = y1;
            Selected = true;
            endMoveRedim();
            Rotation = 0;
            rot = true;
        }



        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            // Together with the base check, a viewport always draws on pass 0, draws on pass 1
            // only when DrawOnExport is set, and never draws after that.
            if (DrawOnExport  || General.multiPassDraw==0) 
                { base.Draw(g, dx, dy, zoom); }
           
        }

        /// <summary>
        /// This hides Rect.ObjectType rather than overriding it, so a ViewPort seen through a Rect
        /// reference reports Rectangle.
        /// </summary>
        [Category("1"), Description("ViewPort")]
        public string ObjectType
        {
            get { return "ViewPort"; }
        }
        public override string ToString()
        {
            return Name;
        }


    }
}
