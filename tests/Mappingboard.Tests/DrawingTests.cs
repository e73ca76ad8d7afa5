/*
 * Builds small maps with the Maps helpers, draws them to bitmaps and checks the colours of chosen
 * pixels. Most features are drawn twice, with Maps.Draw(s) and Maps.Draw(s, 1), and must look the
 * same both ways. A third argument sets the zoom, which scales where the expected pixels lie. The
 * layer test calls Shapes.Draw itself, with General.multiPassDraw set to 0 and then 1, and sets
 * that static back to 0 after each draw.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DrawingBoard;
using Xunit;

namespace Mappingboard.Tests
{
    public class DrawingTests
    {
        [Fact]
        public void RoadPensLieOverEachOtherPassByPass()
        {
            Shapes s = Maps.New();
            // A level road along y 100 from x 100 to x 500, and a second road crossing it upright
            // at x 300.
            LinearTerrain road = (LinearTerrain)Maps.Feature(s, "Road", 100, 100, 500, 100);
            Maps.Feature(s, "Road", 300, 20, 300, 180);
            Bitmap whole = Maps.Draw(s), passes = Maps.Draw(s, 1);
            // The middle of the road is the khaki inner pen; 5 pixels off the middle is the dim
            // grey outer pen.
            Assert.True(Maps.Same(Color.Khaki, whole.GetPixel(200, 100)));
            Assert.True(Maps.Same(Color.DimGray, whole.GetPixel(200, 105)));
            // the second road's outer pen covers the first road's inner pen when drawn whole
            Assert.True(Maps.Same(Color.DimGray, whole.GetPixel(305, 100)));
            // Drawn pass by pass, every outer pen goes down before any inner pen, so the first
            // road's khaki runs unbroken across the crossing.
            Assert.True(Maps.Same(Color.Khaki, passes.GetPixel(305, 100)));
            Assert.True(Maps.Same(Color.DimGray, passes.GetPixel(200, 105)));
            // a faded pen marked compound with no widths is drawn as a plain one
            road.Pens[0].FadeEdges = PenFadeType.Narrow;
            road.Pens[0].IsCompoundPen = true;
            road.Pens[0].CompoundPen = new float[0];
            Assert.True(Maps.Same(Color.DimGray, Maps.Draw(s).GetPixel(200, 105)));
            // a road with no pens draws nothing
            road.Pens.Clear();
            Assert.True(Maps.Same(s.BackColor, Maps.Draw(s).GetPixel(200, 105)));
        }

        [Fact]
        public void RiverIsACurvedLine()
        {
            Shapes s = Maps.New();
            LinearTerrain river = (LinearTerrain)Maps.Feature(s, "River", 100, 200, 300, 100, 500, 200);
            // The River template makes the line curved.
            Assert.True(river.Curved);
            Bitmap whole = Maps.Draw(s), passes = Maps.Draw(s, 1);
            // a curve through the three points bends above the straight lines between them
            Assert.True(Maps.Same(Color.RoyalBlue, whole.GetPixel(300, 100)));
            Assert.False(Maps.Same(Color.RoyalBlue, whole.GetPixel(200, 150)));
            Assert.True(Maps.Same(Color.RoyalBlue, passes.GetPixel(300, 100)));
        }

        [Fact]
        public void WoodIsFilledWithItsColourAndBordered()
        {
            Shapes s = Maps.New();
            Maps.Feature(s, "Wood", 100, 100, 300, 100, 300, 300, 100, 300);
            foreach (Bitmap b in new[] { Maps.Draw(s), Maps.Draw(s, 1) })
            {
                // (200,200) is the middle of the square from 100 to 300; (400,200) lies outside
                // it.
                Assert.True(Maps.Same(Color.ForestGreen, b.GetPixel(200, 200)));
                Assert.True(Maps.Same(s.BackColor, b.GetPixel(400, 200)));
            }
        }

        [Fact]
        public void FieldIsFilledWithTheTemplateImage()
        {
            Shapes s = Maps.New();
            AreaTerrain field = (AreaTerrain)Maps.Feature(s, "Field", 100, 100, 300, 100, 300, 300, 100, 300);
            // The Field template gives a fill image that is registered in General.Images under its
            // Id.
            Assert.NotNull(field.FillImage);
            Assert.NotNull(General.Images.GetImageItem(field.FillImage.Id));
            foreach (Bitmap b in new[] { Maps.Draw(s), Maps.Draw(s, 1) })
            {
                Assert.True(Maps.Same(Color.FromArgb(230, 200, 60), b.GetPixel(200, 200)));
                // Rows 200 and 202 differ in colour, so the fill is the image's pattern and not
                // one flat colour.
                Assert.True(Maps.Same(Color.FromArgb(150, 110, 30), b.GetPixel(200, 202)));
            }
            // faded from the middle: whole at a zoom and turned in place, bordered where it lies
            field.FadeEdges = AreaTerrain.FadeType.PathGradient;
            // At zoom 2 the square spans 200 to 600, so (400,400) is its middle, (400,200) lies on
            // its top border, and (100,100) lies outside it.
            Bitmap twice = Maps.Draw(s, 0, 2f);
            Assert.True(Maps.Near(Color.FromArgb(230, 200, 60), twice.GetPixel(400, 400)));
            Assert.True(Maps.Same(Color.SaddleBrown, twice.GetPixel(400, 200)));
            Assert.True(Maps.Same(s.BackColor, twice.GetPixel(100, 100)));
            field.Rotation = 90;
            // Turned 90 degrees about its middle, the square still covers (200,200).
            Assert.True(Maps.Near(Color.FromArgb(230, 200, 60), Maps.Draw(s).GetPixel(200, 200)));
        }

        [Fact]
        public void MarshIsHatchedInItsBorderColourOverItsFill()
        {
            Shapes s = Maps.New();
            Ele marsh = Maps.Feature(s, "Marsh", 100, 100, 300, 100, 300, 300, 100, 300);
            // a copy, as an undo keeps, is hatched the same
            AreaTerrain copy = (AreaTerrain)marsh.Copy();
            // The copy keeps the type, the hatch flag and the DiagonalCross style from the Marsh
            // template.
            Assert.Equal(new object[] { "Marsh", true, HatchStyle.DiagonalCross }, new object[] { copy.TerrainType, copy.Hatched, copy.HatchStyle });
            LinearTerrain road = (LinearTerrain)Maps.Feature(s, "Road", 400, 100, 500, 100);
            road.Hatched = true;
            road.HatchStyle = HatchStyle.Cross;
            // A road's hatch settings are copied too.
            LinearTerrain roadCopy = (LinearTerrain)road.Copy();
            Assert.Equal(new object[] { true, HatchStyle.Cross }, new object[] { roadCopy.Hatched, roadCopy.HatchStyle });
            // The copy replaces the original, so only the copy is drawn.
            s.Layers[0].list[0] = copy;
            foreach (Bitmap b in new[] { Maps.Draw(s), Maps.Draw(s, 1) })
            {
                int olive = 0, green = 0;
                // Counts pixels in a 40 by 40 window around the middle (1600 pixels); both the
                // olive hatch lines and the pale green fill must cover more than 100 of them.
                for (int x = 180; x < 220; x++)
                    for (int y = 180; y < 220; y++)
                    {
                        if (Maps.Near(Color.Olive, b.GetPixel(x, y))) olive++;
                        if (Maps.Same(Color.PaleGreen, b.GetPixel(x, y))) green++;
                    }
                Assert.True(olive > 100 && green > 100, olive + " " + green);
            }
        }

        [Fact]
        public void MilitarySymbolIsDrawnInItsFrameOnThePassOfTheFill()
        {
            Shapes s = Maps.New();
            // The frame spans x 100 to 200 and y 100 to 160.
            MilitarySymbol m = new MilitarySymbol(100, 100, 200, 160) { Selected = false };
            s.Layers[0].list.Add(m);
            foreach (Bitmap b in new[] { Maps.Draw(s), Maps.Draw(s, 1) })
            {
                // (100,130) lies on the left edge at half height, (150,160) on the bottom edge,
                // and (250,130) outside the frame.
                Assert.True(Maps.Same(Color.Black, b.GetPixel(100, 130)));
                Assert.True(Maps.Same(Color.Black, b.GetPixel(150, 160)));
                Assert.True(Maps.Same(s.BackColor, b.GetPixel(250, 130)));
            }
            // filled, at zoom 2 the fill lies in the frame
            m.Filled = true;
            m.FillColor = Color.Red;
            // At zoom 2 the frame spans 200 to 400 by 200 to 320, so (380,260) lies inside it.
            Assert.True(Maps.Same(Color.Red, Maps.Draw(s, 0, 2f).GetPixel(380, 260)));
            m.Filled = false;
            // a Squad's dot at zoom 0.5 is a tenth of the frame's width, 5 pixels from x 72.5
            m.UnitSize = MilitaryUnitSize.Squad;
            Bitmap half = Maps.Draw(s, 0, 0.5f);
            // At zoom 0.5 the frame's top is at y 50, so the dot sits 4 pixels above it and runs
            // from x 72.5 to 77.5, covering 75 but not 80.
            Assert.True(Maps.Same(Color.Black, half.GetPixel(75, 46)));
            Assert.False(Maps.Same(Color.Black, half.GetPixel(80, 46)));
        }

        [Fact]
        public void FenceInInchesIsRepeatedAlongItsLength()
        {
            Shapes s = Maps.New();
            SymbolProperties fence = General.LoadSymbol("Fence");
            // A width and height of 0 leave the size to the symbol's own points and units.
            Symbol sym = new Symbol(100, 300, 0, 0, fence, fence.units, s.PixelsPerUnit) { Selected = false };
            s.Layers[0].list.Add(sym);
            // 3 inches a panel at 120 pixels a foot is 30 pixels, four times
            Assert.Equal(220, sym.X1);
            Assert.True(sym.contains(215, 310));
            Assert.False(sym.contains(305, 310));
            foreach (Bitmap b in new[] { Maps.Draw(s), Maps.Draw(s, 1) })
            {
                Assert.True(Maps.Same(Color.SaddleBrown, b.GetPixel(205, 310)));
                Assert.True(Maps.Same(Color.SaddleBrown, b.GetPixel(190, 303)));
                // (235,310) lies past the end at x 220, so no fence is drawn there.
                Assert.False(Maps.Same(Color.SaddleBrown, b.GetPixel(235, 310)));
            }
            // at 100 pixels a foot a panel is 25 pixels
            Assert.Equal(200, new Symbol(100, 300, 0, 0, fence, fence.units, 100).X1);
            // in pixels the points are pixels from the corner
            fence.units = "PIXELS";
            Symbol pixels = new Symbol(100, 400, 0, 0, fence, fence.units, s.PixelsPerUnit) { Selected = false };
            // The fence's points span 12 by 2 pixels from (100,400).
            Assert.Equal(new[] { 112, 402 }, new[] { pixels.X1, pixels.Y1 });
            s.Layers[0].list.Add(pixels);
            Assert.True(Maps.Same(Color.SaddleBrown, Maps.Draw(s).GetPixel(101, 401)));
        }

        [Fact]
        public void TreeInRelativeUnitsFillsTheRectangleItIsPlacedIn()
        {
            Shapes s = Maps.New();
            SymbolProperties tree = General.LoadSymbol("Tree");
            // The frame spans x 100 to 200 and y 100 to 160; the tree is stretched to fill it.
            Symbol sym = new Symbol(100, 100, 200, 160, tree, tree.units, s.PixelsPerUnit) { Selected = false };
            s.Layers[0].list.Add(sym);
            foreach (Bitmap b in new[] { Maps.Draw(s), Maps.Draw(s, 1) })
            {
                Assert.True(Maps.Same(Color.LimeGreen, b.GetPixel(150, 130)));
                Assert.True(Maps.Same(Color.LimeGreen, b.GetPixel(195, 130)));
                // x 195 lies inside the frame and x 205 lies just outside it.
                Assert.False(Maps.Same(Color.LimeGreen, b.GetPixel(205, 130)));
            }
            // repeated three times, each tree fills a third of the row
            sym.Repeats = 3;
            Bitmap row = Maps.Draw(s);
            sym.Repeats = 3;
            // With three repeats X1 becomes 400: three trees of 100 pixels each, starting at x
            // 100.
            Assert.Equal(400, sym.X1);
            // (350,130) lies in the third tree, from 300 to 400; (450,130) lies beyond the row.
            Assert.True(Maps.Same(Color.LimeGreen, row.GetPixel(350, 130)));
            Assert.False(Maps.Same(Color.LimeGreen, row.GetPixel(450, 130)));
        }

        [Fact]
        public void LayersAreDrawnInDrawOrderClippedToTheirRegionAndSkippedWhenHidden()
        {
            Shapes s = Maps.New();
            // The red rectangle has the higher DrawOrder, so where it overlaps the blue one, as at
            // (200,180), red is on top; below red's bottom at y 200 the blue shows.
            s.Layers[0].list.Add(new Rect(100, 100, 400, 200) { Filled = true, FillColor = Color.Red, DrawOrder = 2, Selected = false });
            s.Layers[0].list.Add(new Rect(150, 150, 250, 250) { Filled = true, FillColor = Color.Blue, DrawOrder = 1, Selected = false });
            // A hidden layer: its green square must not appear.
            s.Layers.Add(new ShapeList { Visible = false, list = { new Rect(10, 10, 50, 50) { Filled = true, FillColor = Color.Green, Selected = false } } });
            // A layer that draws in the margins, so its orange bar shows at (350,380) even though
            // that point lies outside the 300 by 300 clip.
            s.Layers.Add(new ShapeList { DrawsInMargins = true, list = { new Rect(100, 350, 400, 400) { Filled = true, FillColor = Color.Orange, Selected = false } } });
            foreach (int pass in new[] { 0, 1 })
            {
                Bitmap b = new Bitmap(s.MapPixelWidth, s.MapPixelHeight);
                using (Graphics g = Graphics.FromImage(b))
                {
                    General.multiPassDraw = pass;
                    // The first region clips ordinary layers to 300 by 300, which is why red shows
                    // at x 290 but not at x 310; the second region is the whole 720 by 480 map.
                    s.Draw(g, 0, 0, 1f, new Region(new Rectangle(0, 0, 300, 300)), new Region(new Rectangle(0, 0, 720, 480)), b);
                    // multiPassDraw is static, so it is reset to keep later draws in single-pass
                    // mode.
                    General.multiPassDraw = 0;
                }
                Assert.True(Maps.Same(Color.Red, b.GetPixel(200, 180)));
                Assert.True(Maps.Same(Color.Blue, b.GetPixel(200, 220)));
                Assert.True(Maps.Same(Color.Red, b.GetPixel(290, 150)));
                Assert.False(Maps.Same(Color.Red, b.GetPixel(310, 150)));
                Assert.False(Maps.Same(Color.Green, b.GetPixel(30, 30)));
                Assert.True(Maps.Same(Color.Orange, b.GetPixel(350, 380)));
            }
        }
    }
}
