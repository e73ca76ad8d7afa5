/*
 * Draws a dashed selection outline around an element and gives it resize, rotate and zoom handles.
 * The constructor calls setup, which fills the handles list based on AmIaGroup, sonoUnaLinea and
 * rot.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DrawingBoard
{
    [Serializable()]
    public class SelRect : AbstractSel
    {
        public SelRect(Ele el)
            : base(el)
        {
            setup();
        }
        
        /// <summary>
        /// A non-group element gets NW and SE. Unless sonoUnaLinea is set, it also gets N, ROT when
        /// rot is set, then NE, E, S, SW and W, making 9 or 10 handles. A group gets N, E, S, W,
        /// ROT when rot is set, and ZOOM. Each call appends, so existing handles stay.
        /// </summary>
        public void setup()
        {
            if (!AmIaGroup())
            {
                handles.Add(new RedimHandle(this, "NW"));
                handles.Add(new RedimHandle(this, "SE"));
                if (!sonoUnaLinea)
                {
                    handles.Add(new RedimHandle(this, "N"));
                    if (rot)
                    {
                        handles.Add(new RotHandle(this, "ROT"));
                    }
                    handles.Add(new RedimHandle(this, "NE"));
                    handles.Add(new RedimHandle(this, "E"));
                    handles.Add(new RedimHandle(this, "S"));
                    handles.Add(new RedimHandle(this, "SW"));
                    handles.Add(new RedimHandle(this, "W"));
                }
            }
            else
            {
                handles.Add(new RedimHandle(this, "N"));
                if (rot)
                {
                    handles.Add(new RotHandle(this, "ROT"));
                }
                handles.Add(new RedimHandle(this, "E"));
                handles.Add(new RedimHandle(this, "S"));
                handles.Add(new RedimHandle(this, "W"));
                handles.Add(new ZoomHandle(this, "ZOOM"));
            }
        }

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            //Disegno il rettangolo di selezione
            base.Draw(g, dx, dy, zoom);
            Pen p = new Pen(Color.Blue, 1.5f);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            // Each coordinate is offset and then scaled, e.g. X 10, dx 5, zoom 2 gives 30. A line
            // runs from (X,Y) to (X1,Y1); otherwise a rectangle of width X1-X and height Y1-Y is
            // drawn.
            if (sonoUnaLinea)
                g.DrawLine(p, (X + dx) * zoom, (Y + dy) * zoom, (X1 + dx) * zoom, (Y1 + dy) * zoom);
            else
                g.DrawRectangle(p, (X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom);
            p.Dispose();
        }
    }
}
