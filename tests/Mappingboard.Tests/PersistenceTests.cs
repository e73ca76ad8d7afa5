/*
 * Checks that maps and their parts survive being written and read back. A map holding every kind
 * of shape must draw the same picture after save and load. A feature file must keep only the
 * selected features, and a copied template must keep its fill image. EveryShape builds that map on
 * the default template, with features, an added image, symbols, a group and a second layer that
 * draws in the margins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DrawingBoard;
using Xunit;

namespace Mappingboard.Tests
{
    public class PersistenceTests
    {
        static bool SamePicture(Bitmap a, Bitmap b)
        {
            // Samples every third pixel in both directions, and the second picture must be at
            // least as large as the first.
            for (int x = 0; x < a.Width; x += 3)
                for (int y = 0; y < a.Height; y += 3)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        return false;
            return true;
        }

        static Shapes EveryShape()
        {
            Shapes s = Maps.New();
            Maps.Feature(s, "Road", 20, 20, 400, 60);
            Maps.Feature(s, "Field", 100, 100, 300, 100, 300, 300);
            Maps.Feature(s, "Wood", 400, 100, 600, 150, 500, 300);
            Bitmap picture = new Bitmap(4, 4);
            picture.SetPixel(1, 1, Color.Red);
            // The picture goes into the map's own image list, and the ImgBox below takes it back
            // by its Guid.
            Guid id = s.Images.Add(picture, "red dot");
            SymbolProperties tree = General.LoadSymbol("Tree"), fence = General.LoadSymbol("Fence");
            var members = new List<Ele> { new Ell(10, 400, 60, 440) { Filled = true, FillColor = Color.Orange }, new Linea(70, 400, 120, 460) };
            Ele[] shapes =
            {
                new Rect(600, 300, 650, 350) { Filled = true, FillColor = Color.Purple, Rotation = 30 },
                new ViewPort(50, 50, 300, 200) { Name = "North" },
                new Linea(400, 400, 700, 470) { PenColor = Color.Blue, PenWidth = 3 },
                new Stext(150, 330, 300, 370) { Text = "Hill 112" },
                new BoxTesto(320, 330, 450, 380) { Text = "Village" },
                new RRect(460, 320, 560, 380) { Filled = true, FillColor = Color.Teal },
                new Arc(150, 380, 250, 470) { SweepAngle = 180 },
                new ImgBox(260, 400, 300, 440) { Image = s.Images.GetImageItem(id) },
                new Group(members),
                new MilitarySymbol(620, 380, 700, 430),
                new Symbol(500, 10, 550, 40, tree, tree.units, s.PixelsPerUnit),
                new Symbol(560, 20, 0, 0, fence, fence.units, s.PixelsPerUnit),
                new PointSet(10, 200, 80, 260, new System.Collections.ArrayList { new PointWr(0, 0), new PointWr(70, 60), new PointWr(0, 60) }) { PenColor = Color.Maroon },
            };
            s.Layers[0].list.AddRange(shapes);
            // A second, empty layer marked to draw in the margins, so loading must keep both the
            // layer count and the flag.
            s.Layers.Add(new ShapeList { Name = "Margins", DrawsInMargins = true });
            foreach (ShapeList l in s.Layers)
                foreach (Ele e in l.list)
                    e.Selected = false;
            return s;
        }

        [Fact]
        public void MapOfEveryShapeDrawsTheSameAfterSaveAndLoad()
        {
            Shapes s = EveryShape();
            s.BackColor = Color.Ivory;
            // Both drawings use draw pass 1, so the pictures are compared like for like.
            Bitmap before = Maps.Draw(s, 1);
            string file = Path.GetTempFileName() + ".mapz";
            General.Save(s, file);
            // General.Images is cleared first, so the assertion shows that Load itself sets it to
            // the loaded map's images.
            General.Images = null;
            Shapes loaded = General.Load(file);
            Assert.Same(loaded.Images, General.Images);
            Assert.Equal(s.Layers[0].list.Count, loaded.Layers[0].list.Count);
            Assert.Equal(2, loaded.Layers.Count);
            Assert.True(loaded.Layers[1].DrawsInMargins);
            Assert.True(SamePicture(before, Maps.Draw(loaded, 1)));
            File.Delete(file);
        }

        [Fact]
        public void SelectedFeaturesAreSavedAndReadBack()
        {
            Shapes s = Maps.New();
            Ele road = Maps.Feature(s, "Road", 20, 20, 400, 60);
            Ele field = Maps.Feature(s, "Field", 100, 100, 300, 100, 300, 300);
            Maps.Feature(s, "Wood", 400, 100, 600, 150, 500, 300);
            // Only the road and the field are selected, so the file holds those two features in
            // that order and not the wood.
            road.Selected = field.Selected = true;
            string file = Path.GetTempFileName();
            General.SaveFeature(s, file);
            List<Ele> loaded = General.LoadFeature(file);
            Assert.Equal(2, loaded.Count);
            LinearTerrain r = Assert.IsType<LinearTerrain>(loaded[0]);
            AreaTerrain f = Assert.IsType<AreaTerrain>(loaded[1]);
            Assert.Equal(2, r.Pens.Count);
            Assert.Equal(3, f.Points.Count);
            Assert.Equal(new[] { 100, 100, 300, 300 }, new[] { f.X, f.Y, f.X1, f.Y1 });
            // The fill image is checked only after AfterLoad has been called on the field that was
            // read.
            f.AfterLoad();
            Assert.NotNull(f.FillImage);
            File.Delete(file);
        }

        [Fact]
        public void TemplateKeepsItsFillImageThroughSaveAndLoad()
        {
            Maps.New();
            // The defaults are saved under a new name so the shipped file is untouched; the copy
            // is read back and its file deleted.
            General.SaveTemplate(General.DefaultProperties, "CopyOfDefault");
            string file = Path.Combine(General.ApplicationPath, "templates", "CopyOfDefault.xml");
            Assert.True(File.Exists(file));
            TerrainPropertiesList copy = General.LoadTemplate("CopyOfDefault");
            File.Delete(file);
            TerrainProperties field = copy.GetTerrainProperties("Field");
            Assert.NotNull(field.FillImageItem);
            // The property's image item must be the very object the copy's image list holds for
            // its Id.
            Assert.Same(copy.Images.GetImageItem(field.FillImageItem.Id), field.FillImageItem);
            Assert.Equal(Color.FromArgb(230, 200, 60).ToArgb(), field.FillImageItem.image.GetPixel(0, 0).ToArgb());
        }
    }
}
