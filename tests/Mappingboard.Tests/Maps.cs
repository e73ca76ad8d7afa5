/*
 * Builds test maps from the DefaultTerrain template, adds terrain features from coordinate lists,
 * draws whole maps into bitmaps, and compares colours exactly or within a tolerance. Tests share
 * General's static defaults, images and draw pass, so the assembly attribute turns off parallel
 * test runs.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using DrawingBoard;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Mappingboard.Tests
{
    /// <summary>
    /// Maps made from the shipped template, and pictures of them drawn as the export draws them.
    /// </summary>
    static class Maps
    {
        public static Shapes New()
        {
            General.LoadDefaults("DefaultTerrain.xml");
            return new Shapes(General.DefaultProperties);
        }

        public static Ele Feature(Shapes s, string entry, params int[] xy)
        {
            TerrainProperties tp = General.DefaultProperties.GetTerrainProperties(entry);
            // x and y are the smallest coordinates. For Wood at 100,100 300,100 300,300 100,300,
            // the corner is 100,100 and the points become 0,0 200,0 200,200 0,200.
            int x = Enumerable.Range(0, xy.Length / 2).Min(i => xy[2 * i]), y = Enumerable.Range(0, xy.Length / 2).Min(i => xy[2 * i + 1]);
            ArrayList pts = new ArrayList();
            for (int i = 0; i < xy.Length; i += 2)
                pts.Add(new PointWr(xy[i] - x, xy[i + 1] - y));
            Ele e = s.addTerrain(tp.TerrainType, x, y, Enumerable.Range(0, xy.Length / 2).Max(i => xy[2 * i]), Enumerable.Range(0, xy.Length / 2).Max(i => xy[2 * i + 1]), pts, false);
            e.Selected = false;
            return e;
        }

        public static Bitmap Draw(Shapes s, int pass = 0, float zoom = 1f)
        {
            Bitmap b = new Bitmap(s.MapPixelWidth, s.MapPixelHeight);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(s.BackColor);
                Region map = new Region(new Rectangle(0, 0, b.Width, b.Height));
                // The draw pass is a shared static value, set for this drawing only and put back
                // to 0 afterwards.
                General.multiPassDraw = pass;
                s.Draw(g, 0, 0, zoom, map, map, b);
                General.multiPassDraw = 0;
            }
            return b;
        }

        public static bool Same(Color a, Color b)
        {
            return a.ToArgb() == b.ToArgb();
        }

        public static bool Near(Color a, Color b)
        {
            // Ignores alpha; the sum of the red, green and blue differences must stay under 30.
            return System.Math.Abs(a.R - b.R) + System.Math.Abs(a.G - b.G) + System.Math.Abs(a.B - b.B) < 30;
        }
    }
}
