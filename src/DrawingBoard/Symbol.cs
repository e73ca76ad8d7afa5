/*
 * Draws a symbol built from the primitives in its SymbolProperties (lines, rectangles, ellipses,
 * poly-lines and polygons), rotated about the centre of its box and optionally repeated as a row
 * of panels from left to right. Primitive coordinates are read in one of three unit modes: PIXELS
 * are offsets from X, Y, INCHES are scaled by a twelfth of the pixels per unit, and RELATIVE are
 * fractions of one panel's width and of the full height. GetSize sets the box corner X1, Y1 and
 * singleX1, the right edge of the first panel, from the primitives; the Repeats setter widens X1
 * to cover every panel, and move and endMoveRedim keep singleX1 in step with the box. Draw maps
 * each primitive to the screen through GetScaledPoints and sizes pens through GetScale.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawingBoard
{
    public class Symbol : Ele
    {
        private SymbolProperties _symbolProperties = null;    // symbol
        private string _mapUnits;
        private int _pixelsPerUnit;
        private int singleX1;       // panel/symbol x1
        private int _repeats = 0;   // panels in a row
        /// <summary>
        /// singleX1 as it was when the last move or resize ended; move offsets from this value.
        /// </summary>
        int startSingleX1;

        /// <summary>
        /// Used when a map is loaded; the symbol has no SymbolProperties until the serializer sets
        /// them, and AfterLoad sizes it.
        /// </summary>
        public Symbol()
            : base()
        {
            this.rot = true;
        }
        /// <summary>
        /// _repeats is set before GetSize because GetSize multiplies the width by it. A Transparent
        /// PenColor makes GetPen use each primitive's own colour. endMoveRedim runs last so the
        /// snapshots match the new size.
        /// </summary>
        public Symbol(int x, int y, int x1, int y1, SymbolProperties symbolProperties, string mapUnits, int pixelsPerUnit)
            : base()
        {
            this.X = x;
            this.Y = y;
            this._symbolProperties = symbolProperties;
            this._mapUnits = mapUnits;
            this._pixelsPerUnit = pixelsPerUnit;
            _repeats = _symbolProperties.Repeats;

            this.PenColor = Color.Transparent;
            // get symbol size from all primitives
            GetSize(x1,y1);

            this.Selected = true;
            this.endMoveRedim();

            this.rot = true;
        }
        /// <summary>
        /// The constructor re-runs GetSize on the stored corner; singleX1 is copied before Repeats,
        /// so the Repeats setter rebuilds X1 from the copied panel edge: with X=10, singleX1=30 and
        /// Repeats 3, X1 = 20 * 3 + 10 = 70.
        /// </summary>
        public override Ele Copy()
        {
            Symbol sym = new Symbol(this.X, this.Y, this.X1, this.Y1, this.SymbolProperies, this._mapUnits, this.PixelsPerUnit);
            sym.PenColor = this.PenColor;
            sym.PenWidth = this.PenWidth;
            sym.FillColor = this.FillColor;
            sym.Filled = this.Filled;
            sym.DashStyle = this.DashStyle;
            sym.Transparency = this.Transparency;
            sym.sonoUnaLinea = this.sonoUnaLinea;
            sym.Rotation = this.Rotation;
            sym.ShowBorder = this.ShowBorder;
            sym.singleX1 = this.singleX1;
            sym.Repeats = this.Repeats;
            sym.OnGrpXRes = this.OnGrpXRes;
            sym.OnGrpX1Res = this.OnGrpX1Res;
            sym.OnGrpYRes = this.OnGrpYRes;
            sym.OnGrpY1Res = this.OnGrpY1Res;
            sym.copyGradprop(this);

            return sym;
        }
        /// <summary>
        /// Copies only the standard properties and the rotation; size and repeats are left as they
        /// are.
        /// </summary>
        public override void CopyFrom(Ele ele)
        {
            this.copyStdProp(ele, this);
            this.Rotation = ((Symbol)ele).Rotation;
        }
        /// <summary>
        /// Keeps a copy of the symbol in undoEle when it is selected.
        /// </summary>
        public override void Select()
        {
            this.undoEle = this.Copy();
        }
        /// <summary>
        /// Adds the box from X, Y to X1, Y1, without the rotation Draw applies.
        /// </summary>
        public override void AddGp(System.Drawing.Drawing2D.GraphicsPath gp, int dx, int dy, float zoom)
        {
            gp.AddRectangle(new RectangleF((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom));
        }
        [System.ComponentModel.Description("Rotation angle")]
        public int Rotation
        {
            get { return (this._rotation); }
            set { this._rotation = value; }
        }
        [System.ComponentModel.Description("Number of repeats")]
        public int Repeats
        {
            get { return (_repeats); }
            // At least one panel is counted, so 0 and 1 give the same width; startX1 is updated
            // too, so the next resize starts from the new X1.
            set
            {
                _repeats = value;
                if (singleX1 == 0) return;  // read from a file before it is sized: AfterLoad sizes it
                X1 = (singleX1 - X) * Math.Max(_repeats, 1) + X;
                this.startX1 = X1;
            }
        }
        [System.ComponentModel.Description("Symbol")]
        [System.ComponentModel.Category("1")]
        public string ObjectType
        {
            get { return ("Symbol"); }
        }
        /// <summary>
        /// Takes the largest X and Y over all primitive points, starting from 0, so negative
        /// coordinates never shrink the box. INCHES scales them: with 120 pixels per unit the
        /// factor is 10, so a maximum of (3, 2) becomes 30 by 20. RELATIVE uses the given corner
        /// instead and counts the whole box as one panel; Draw later splits it by the repeats. Any
        /// other unit string is taken as pixels. Only the width is multiplied by the repeats, after
        /// singleX1 is set.
        /// </summary>
        private void GetSize(int x1, int y1)
        {
            float symX = 0;
            float symY = 0;
            foreach (Primitive primitive in this._symbolProperties.Primitives)
            {
                if (primitive.Points != null)
                {
                    foreach (PointF p in primitive.Points)
                    {
                        if (symX < p.X) symX = p.X;
                        if (symY < p.Y) symY = p.Y;
                    }
                }
            }

            switch (_symbolProperties.units) {
                case "PIXELS":

                    break;
                case "INCHES":
                    symX = (symX * (_pixelsPerUnit / 12f));
                    symY = (symY * (_pixelsPerUnit / 12f));
                    break;
                case "RELATIVE":
                    X1 = x1;
                    Y1 = y1;
                    singleX1 = X1;
                    return;
            }

            this.singleX1 = X + (int)symX;
            if (_repeats > 1) symX *= _repeats;

            X1 = X + (int)symX;
            Y1 = Y + (int)symY;
        }
        /// <summary>
        /// singleX1 is offset from its value at the last endMoveRedim, alongside the corners the
        /// base class moves.
        /// </summary>
        public override void move(int x, int y)
        {
            base.move(x, y);
            this.singleX1 = startSingleX1 - x;
        }
        public override void endMoveRedim()
        {
            base.endMoveRedim();
            startSingleX1 = singleX1;
        }
       /// <summary>
       /// A selected symbol uses a translucent red pen; otherwise PenColor is used unless it is
       /// Transparent, when the primitive's own colour is used. The width is the primitive width
       /// times zoom, then scaled by GetScale for the units.
       /// </summary>
       private Pen GetPen(Primitive p, float zoom)
      {
         Pen pen;
         if (this.Selected)
         {
            pen = new Pen(GetTransparency(Color.Red, 120), GetScale(p.width * zoom));
         }
         else
         {
            if (this.PenColor == Color.Transparent)
               pen = new Pen(p.foreColour.ToColor(), GetScale(p.width * zoom));
            else
               pen = new Pen(this.PenColor, GetScale(p.width * zoom));
         }
         return pen;
      }
      /// <summary>
      /// Returns on multi-pass passes above 1, so the symbol is drawn once per map draw. The
      /// graphics transform is saved and put back at the end, because the rotation matrix replaces
      /// it rather than adding to it.
      /// </summary>
      public override void Draw(Graphics g, int dx, int dy, float zoom)
      {
         if (General.multiPassDraw > 1) return;

         Matrix myMatrix = g.Transform;
         // For RELATIVE units the panel edge follows the current box: X=0, X1=90 and 3 repeats
         // give singleX1 = 30.
         if (this._symbolProperties.units == "RELATIVE") this.singleX1 = this.X + (this.X1 - this.X) / Math.Max(_repeats, 1);

         // rotate graphics
         Matrix matrix = new Matrix();
         //https://msdn.microsoft.com/da-dk/library/system.drawing.drawing2d.matrix.rotateat.aspx
         matrix.RotateAt(this.Rotation, new PointF((X + dx + ((X1 - X) / 2)) * zoom,
                                                   (Y + dy + ((Y1 - Y) / 2)) * zoom));
         g.Transform = matrix;

         foreach (Primitive primitive in this._symbolProperties.Primitives)
         {
            Pen pen;
            PointF[] points;

            // Only the first two points of a line primitive are drawn.
            if (primitive.primitiveType == PrimitiveType.Line)
            {
               pen = GetPen(primitive,zoom);
               pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
               pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;

               // A single panel is drawn in place; otherwise each copy is shifted right by its
               // panel index times the panel width, added to dx before zoom. The points are cloned
               // because GetScaledPoints overwrites the array it is given.
               if (this._repeats < 2)
               {
                  points = (PointF[])primitive.Points.Clone();
                  GetScaledPoints(points, dx, dy, zoom);
                  g.DrawLine(pen, points[0], points[1]);
               }
               else
               {
                  for (int count = 0; count < _repeats; count++)
                  {
                     int width = Math.Abs(singleX1 - X);
                     points = (PointF[])primitive.Points.Clone();
                     GetScaledPoints(points, dx + (count * width), dy, zoom);
                     g.DrawLine(pen, points[0], points[1]);
                  }
               }
               pen.Dispose();
            }
            else if (primitive.primitiveType == PrimitiveType.Rectangle)
            {
               pen = GetPen(primitive, zoom);

               if (this._repeats < 2)
               {
                  points = (PointF[])primitive.Points.Clone();
                  GetScaledPoints(points, dx, dy, zoom);
                  // The fill is drawn only when the back colour is not Empty, and before the
                  // outline so the border stays on top.
                  if (primitive.backColour.ToColor() != Color.Empty)
                  {
                     g.FillRectangle(new SolidBrush(primitive.backColour.ToColor()), points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
                  }
                  g.DrawRectangle(pen, points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
               }
               else
               {
                  for (int count = 0; count < _repeats; count++)
                  {
                     // Panel offset in map units: with a panel width of 30, the third copy (count
                     // 2) is shifted by 60.
                     int width = Math.Abs(singleX1 - X) * count;
                     points = (PointF[])primitive.Points.Clone();
                     GetScaledPoints(points, dx + width, dy, zoom);
                     if (primitive.backColour.ToColor() != Color.Empty)
                     {
                        g.FillRectangle(new SolidBrush(primitive.backColour.ToColor()), points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
                     }
                     g.DrawRectangle(pen, points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
                  }
               }
               pen.Dispose();
            }
            else if (primitive.primitiveType == PrimitiveType.Ellipse)
            {
               pen = GetPen(primitive, zoom);

               if (this._repeats < 2)
               {
                  points = (PointF[])primitive.Points.Clone();
                  GetScaledPoints(points, dx, dy, zoom);
                  if (primitive.backColour.ToColor() != Color.Empty)
                  {
                     g.FillEllipse(new SolidBrush(primitive.backColour.ToColor()), points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
                  }
                  g.DrawEllipse(pen, points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
               }
               else
               {
                  for (int count = 0; count < _repeats; count++)
                  {
                     int width = Math.Abs(singleX1 - X) * count;
                     points = (PointF[])primitive.Points.Clone();
                     GetScaledPoints(points, dx + width, dy, zoom);
                     if (primitive.backColour.ToColor() != Color.Empty)
                     {
                        g.FillEllipse(new SolidBrush(primitive.backColour.ToColor()), points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
                     }
                     g.DrawEllipse(pen, points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
                  }
               }
               pen.Dispose();
            }
            else if (primitive.primitiveType == PrimitiveType.PolyLine)
            {
               pen = GetPen(primitive, zoom);

               if (this._repeats < 2)
               {
                  points = (PointF[])primitive.Points.Clone();
                  GetScaledPoints(points, dx, dy, zoom);
                  g.DrawLines(pen, points);
               }
               else
               {
                  for (int count = 0; count < _repeats; count++)
                  {
                     points = (PointF[])primitive.Points.Clone();
                     int width = Math.Abs(singleX1 - X) * count;
                     GetScaledPoints(points, dx + width, dy, zoom);
                     g.DrawLines(pen, points);
                  }
               }
               pen.Dispose();
            }
            else if (primitive.primitiveType == PrimitiveType.Polygon)
            {
               pen = GetPen(primitive, zoom);

               if (this._repeats < 2)
               {
                  points = (PointF[])primitive.Points.Clone();
                  GetScaledPoints(points, dx, dy, zoom);
                  if (primitive.backColour.ToColor() != Color.Empty)
                  {
                     g.FillPolygon(new SolidBrush(primitive.backColour.ToColor()), points);
                  }
                  g.DrawPolygon(pen, points);
               }
               else
               {
                  for (int count = 0; count < _repeats; count++)
                  {
                     points = (PointF[])primitive.Points.Clone();
                     int width = Math.Abs(singleX1 - X) * count;
                     GetScaledPoints(points, dx + width, dy, zoom);
                     if (primitive.backColour.ToColor() != Color.Empty)
                     {
                        g.FillPolygon(new SolidBrush(primitive.backColour.ToColor()), points);
                     }
                     g.DrawPolygon(pen, points);
                  }
               }
               pen.Dispose();
            }
         }

         g.Transform = myMatrix;
         matrix.Dispose();
         myMatrix.Dispose();
      }
        private void DrawSymbol(Graphics g,System.Drawing.Drawing2D.GraphicsPath myPath,int dx,int dy,float zoom) { }

        /// <summary>
        /// Scales the four coordinates in place by the units: INCHES by a twelfth of the pixels per
        /// unit, RELATIVE by the box Width and Height, PIXELS left unchanged.
        /// </summary>
        private void GetScaledPoints(ref float scaleX1,ref float scaleY1,ref float scaleX2,ref float scaleY2)
        {
            switch (this._symbolProperties.units)
            {
                case "PIXELS":

                    break;
                case "INCHES":
                    scaleX1 = (scaleX1 * (this._pixelsPerUnit / 12f));
                    scaleX2 = (scaleX2 * (this._pixelsPerUnit / 12f));
                    scaleY1 = (scaleY1 * (this._pixelsPerUnit / 12f));
                    scaleY2 = (scaleY2 * (this._pixelsPerUnit / 12f));
                    break;
                case "RELATIVE":
                    scaleX1 = (scaleX1 * this.Width);
                    scaleX2 = (scaleX2 * this.Width);
                    scaleY1 = (scaleY1 * this.Height);
                    scaleY2 = (scaleY2 * this.Height);
                    break;
            }
        }
        /// <summary>
        /// Converts primitive points to screen coordinates in place. For RELATIVE, X is scaled by
        /// the panel width singleX1 - X and Y by the full Height: point (0.5, 1) with X=10, Y=20,
        /// singleX1=40, Height=30, dx=dy=0 and zoom 1 becomes (25, 50).
        /// </summary>
        private void GetScaledPoints(PointF[] points,int dx,int dy,float zoom)
        {
            switch (this._symbolProperties.units)
            {
                case "PIXELS":
                    for (int count = 0; count < points.Length; count++)
                    {
                        points[count].X = (points[count].X + X + dx) * zoom;
                        points[count].Y = (points[count].Y + Y + dy) * zoom;
                    }
                    break;
                case "INCHES":
                    for (int count = 0; count < points.Length; count++)
                    {
                        points[count].X = ((points[count].X * (this._pixelsPerUnit / 12f)) + X + dx) * zoom;
                        points[count].Y = ((points[count].Y * (this._pixelsPerUnit / 12f)) + Y + dy) * zoom;
                    }
                    break;
                case "RELATIVE":
                    for (int count = 0; count < points.Length; count++)
                    {
                        points[count].X = ((points[count].X * (singleX1 - this.X)) + this.X + dx) * zoom;
                        points[count].Y = ((points[count].Y * this.Height) + this.Y + dy) * zoom;
                    }
                    break;
            }
        }
        /// <summary>
        /// Only INCHES changes a pen width, by a twelfth of the pixels per unit; PIXELS, RELATIVE
        /// and any other units keep the value.
        /// </summary>
        private float GetScale(float value)
        {
            switch (this._symbolProperties.units)
            {
                case "PIXELS":

                    return (value);
                case "INCHES":
                    return (value * (this._pixelsPerUnit / 12f));
            }
            return value;
        }
        /// <summary>
        /// Setting this takes fresh move and resize snapshots but does not resize the box.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SymbolProperties SymbolProperies
        {
            get { return (this._symbolProperties); }
            set { this._symbolProperties = value; this.endMoveRedim(); }
        }
        [System.ComponentModel.Browsable(false)]
        public string MapUnits
        {
            get { return (this._mapUnits); }
            set { this._mapUnits = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public int PixelsPerUnit
        {
            get { return (this._pixelsPerUnit); }
            set { this._pixelsPerUnit = value; }
        }
        /// <summary>
        /// Units other than RELATIVE are resized from the primitives; the zeros passed to GetSize
        /// are read only in RELATIVE mode, which keeps the loaded corners.
        /// </summary>
        public override void AfterLoad()
        {
            base.AfterLoad();
            if (this._symbolProperties.units != "RELATIVE") GetSize(0,0);
        }
        /// <summary>
        /// Hit test on the unrotated box from X, Y to X1, Y1.
        /// </summary>
        public override bool contains(int x, int y)
        {
            return new System.Drawing.Rectangle(X, Y, X1 - X, Y1 - Y).Contains(x, y);
        }
    }
}
