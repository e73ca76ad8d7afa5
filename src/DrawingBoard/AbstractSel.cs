/*
 * The selection frame around one element and its handles. A handle sits on a side or corner of
 * the element (NW, N, NE, E, SE, S, SW, W), above it (ROT) or at its bottom right (ZOOM); moving a
 * handle resizes, turns or scales the element from where the drag started.
 */
using System;
using System.Collections;
using System.Drawing;

namespace DrawingBoard
{
    [Serializable]
    public class AbstractSel : Ele
    {
        public Ele el;
        public ArrayList handles = new ArrayList();

        public AbstractSel(Ele el)
        {
            this.el = el;
            X = el.X;
            Y = el.Y;
            X1 = el.X1;
            Y1 = el.Y1;
            sonoUnaLinea = el.sonoUnaLinea;
            rot = el.rot;
        }

        public bool AmIaGroup()
        {
            return el is Group;
        }

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            X = el.X;
            Y = el.Y;
            X1 = el.X1;
            Y1 = el.Y1;
            foreach (RedimHandle h in handles)
                h.Draw(g, dx, dy, zoom);
        }

        /// <summary>
        /// The handle under a map point, or null.
        /// </summary>
        public RedimHandle HandleAt(int x, int y, float zoom)
        {
            foreach (RedimHandle h in handles)
                if (h.contains(x, y, zoom))
                    return h;
            return null;
        }
    }

    [Serializable]
    public class RedimHandle : Ele
    {
        protected AbstractSel sel;
        public string side;

        public RedimHandle(AbstractSel sel, string side)
        {
            this.sel = sel;
            this.side = side;
        }

        /// <summary>
        /// The handle's place on the element, in map pixels.
        /// </summary>
        public virtual Point Where()
        {
            Ele e = sel.el;
            int x = side.Contains("W") ? e.X : side.Contains("E") ? e.X1 : (e.X + e.X1) / 2;
            int y = side.Contains("N") ? e.Y : side.Contains("S") ? e.Y1 : (e.Y + e.Y1) / 2;
            return new Point(x, y);
        }

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            Point p = Where();
            g.FillRectangle(Brushes.White, (p.X + dx) * zoom - 3, (p.Y + dy) * zoom - 3, 6, 6);
            g.DrawRectangle(Pens.Blue, (p.X + dx) * zoom - 3, (p.Y + dy) * zoom - 3, 6, 6);
        }

        public bool contains(int x, int y, float zoom)
        {
            Point p = Where();
            float d = 5 / Math.Max(zoom, 0.01f);
            return Math.Abs(p.X - x) <= d && Math.Abs(p.Y - y) <= d;
        }

        public override void move(int x, int y)
        {
            sel.el.redim(x, y, side);
        }
    }

    [Serializable]
    public class RotHandle : RedimHandle
    {
        public RotHandle(AbstractSel sel, string side) : base(sel, side)
        {
        }

        public override Point Where()
        {
            Ele e = sel.el;
            return new Point((e.X + e.X1) / 2, Math.Min(e.Y, e.Y1) - 20);
        }

        /// <summary>
        /// Turns the element so that its top faces the point the handle was dragged to.
        /// </summary>
        public override void move(int x, int y)
        {
            Ele e = sel.el;
            double cx = (e.X + e.X1) / 2.0, cy = (e.Y + e.Y1) / 2.0;
            double mx = startX - x, my = startY - y;
            int angle = (int)Math.Round(Math.Atan2(my - cy, mx - cx) * 180 / Math.PI) + 90;
            e._rotation = (angle + 360) % 360;
        }

        public override void endMoveRedim()
        {
            Point p = Where();
            X = X1 = p.X;
            Y = Y1 = p.Y;
            base.endMoveRedim();
        }
    }

    [Serializable]
    public class ZoomHandle : RedimHandle
    {
        public ZoomHandle(AbstractSel sel, string side) : base(sel, side)
        {
        }

        public override Point Where()
        {
            return new Point(sel.el.X1, sel.el.Y1);
        }

        public override void move(int x, int y)
        {
            ((Group)sel.el).zoom(x);
        }
    }
}
