/*
 * A sample plug-in shape for the app, not part of the app: an IPlugin that draws a compass
 * rose from the corners of its host shape.
 */
using System.Drawing;
using DrawingBoard;

namespace SamplePlugin
{
    public class CompassPlugin : IPlugin
    {
        public Ele Host { get; set; }

        public void Initialize()
        {
        }

        public void Dispose()
        {
        }

        public void Draw(Graphics g, int dx, int dy, float zoom)
        {
            float x = (Host.X + dx) * zoom, y = (Host.Y + dy) * zoom, x1 = (Host.X1 + dx) * zoom, y1 = (Host.Y1 + dy) * zoom;
            using (Pen pen = new Pen(Host.Selected ? Color.Red : Color.DarkBlue, 2))
            {
                g.DrawEllipse(pen, x, y, x1 - x, y1 - y);
                g.DrawLine(pen, (x + x1) / 2, y, (x + x1) / 2, y1);
                g.DrawLine(pen, x, (y + y1) / 2, x1, (y + y1) / 2);
                g.FillPolygon(Brushes.DarkRed, new[] { new PointF((x + x1) / 2, y), new PointF((x + x1) / 2 - 5, (y + y1) / 2), new PointF((x + x1) / 2 + 5, (y + y1) / 2) });
            }
        }
    }
}
