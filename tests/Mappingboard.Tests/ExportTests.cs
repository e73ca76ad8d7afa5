/*
 * Exports a small test map through the export form's own controls and click handler, both reached
 * by reflection. The written image files are then opened to check their size, pixel colours and
 * format, along with the settings the map keeps. Export fills the format, file name, zoom, view
 * and mail-merge controls and invokes the click handler. The view index picks the map with
 * margins, the map alone or a view port. Other tests reopen the form to see the remembered
 * settings, answer its prompts, and check that zoom text made of letters is refused.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrawingBoard;
using Xunit;
using static Mappingboard.Tests.AppTests;

namespace Mappingboard.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Reads a private instance field of the form by its name; if the field is renamed,
        /// GetField returns null and the call throws.
        /// </summary>
        static T Field<T>(ExportForm form, string name)
        {
            return (T)typeof(ExportForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static string Export(Shapes s, string format, string zoom, int view, bool mailMerge = false)
        {
            // A fresh Guid keeps each export's file name unique, and the extension matches the
            // chosen format.
            string file = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid() + "." + format);
            using (ExportForm form = new ExportForm(s, Path.GetTempPath()))
            {
                form.Show();
                Field<ComboBox>(form, "uxImageFormat").SelectedItem = format;
                Field<TextBox>(form, "uxFileName").Text = file;
                Field<TextBox>(form, "uxZoom").Text = zoom;
                // In these tests index 0 exports the map with its margins, 1 the map alone and 2
                // the view port.
                Field<ComboBox>(form, "uxViewPort").SelectedIndex = view;
                Field<CheckBox>(form, "uxMailMerge").Checked = mailMerge;
                typeof(ExportForm).GetMethod("uxExport_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
            }
            return file;
        }

        static Shapes Map()
        {
            Shapes s = Maps.New();
            // Margins of 40 on each side and 20 above and below make the full picture 800 by 520
            // around the 720 by 480 map. The wood added next is a straight-edged square from 100
            // to 300 on both axes.
            s.MarginLeft = s.MarginRight = 40;
            s.MarginTop = s.MarginBottom = 20;
            s.GridTransparency = 0;
            ((PointSet)Maps.Feature(s, "Wood", 100, 100, 300, 100, 300, 300, 100, 300)).Curved = false;
            return s;
        }

        [Fact]
        public void MapIsExportedInEachFormatAtTheZoomWithOrWithoutItsMargins()
        {
            Shapes s = Map();
            foreach (string format in new[] { "png", "bmp", "gif", "jpeg" })
                foreach (float zoom in new[] { 0.5f, 2f })
                {
                    string margins = Export(s, format, zoom.ToString(), 0), map = Export(s, format, zoom.ToString(), 1);
                    using (Bitmap b = new Bitmap(margins))
                    {
                        Assert.Equal(new Size((int)(800 * zoom), (int)(520 * zoom)), b.Size);
                        // At zoom 2, the point 40,400 falls inside the 40-wide left margin scaled
                        // to 80. The point 480,440 is the wood's middle, 200,200, shifted by the
                        // 40,20 margins.
                        Assert.True(Maps.Near(Color.White, b.GetPixel((int)(20 * zoom), (int)(200 * zoom))));
                        Assert.True(Maps.Near(Color.ForestGreen, b.GetPixel((int)(240 * zoom), (int)(220 * zoom))));
                    }
                    using (Bitmap b = new Bitmap(map))
                    {
                        Assert.Equal(new Size((int)(720 * zoom), (int)(480 * zoom)), b.Size);
                        Assert.True(Maps.Near(Color.ForestGreen, b.GetPixel((int)(200 * zoom), (int)(200 * zoom))));
                        // the grid line at 600 pixels
                        Assert.True(Maps.Near(Color.Black, b.GetPixel((int)(600 * zoom), (int)(450 * zoom))));
                    }
                    Assert.Equal(format == "png" ? ImageFormat.Png : format == "bmp" ? ImageFormat.Bmp : format == "gif" ? ImageFormat.Gif : ImageFormat.Jpeg,
                        Image.FromFile(map).RawFormat);
                    // The form records the last file exported, here the margin-free one written
                    // second.
                    Assert.Equal(map, s.ExportSettings.ExportFileName);
                    File.Delete(margins);
                    File.Delete(map);
                }
        }

        [Fact]
        public void TurnedViewPortIsExportedUpright()
        {
            Shapes s = Map();
            // A 100 by 40 port turned a quarter; exported at zoom 2 it still comes out 200 by 80,
            // in the port's own orientation.
            ViewPort port = new ViewPort(250, 180, 350, 220) { Name = "Edge", Rotation = 90, Selected = false };
            s.Layers[0].list.Add(port);
            string file = Export(s, "png", "2", 2);
            Assert.Same(port, s.ExportSettings.ExportViewPort);
            // Reopening the form for the same map shows the port and the zoom that the export
            // stored.
            using (ExportForm form = new ExportForm(s, Path.GetTempPath()))
            {
                form.Show();
                Assert.Same(port, Field<ComboBox>(form, "uxViewPort").SelectedItem);
                Assert.Equal("2", Field<TextBox>(form, "uxZoom").Text);
            }
            using (Bitmap b = new Bitmap(file))
            {
                Assert.Equal(new Size(200, 80), b.Size);
                // the wood's edge at x 300 runs down the middle of the port: turned a quarter, it
                // crosses the picture with the wood below it
                Assert.True(Maps.Near(s.BackColor, b.GetPixel(100, 10)));
                Assert.True(Maps.Near(Color.ForestGreen, b.GetPixel(100, 70)));
            }
            File.Delete(file);
        }

        [Fact]
        public void MailMergeWritesAnImageForEachRecordWithItsTexts()
        {
            // the form's Windows paths are plain file names in the working folder
            File.WriteAllLines("c:\\mailmergetext.txt", new[] { "unit¬strength", "Alpha¬10", "Bravo¬200", "Charlie¬3000" });
            Shapes s = Map();
            // The records in the text file written above fill the [[unit]] and [[strength]] marks.
            // The file has a header line and three records whose fields are split by ¬.
            s.Layers[0].list.Add(new BoxTesto(400, 50, 700, 200) { Text = "[[unit]] [[strength]]", FontSize = 40, Selected = false });
            Export(s, "png", "1", 1, true);
            // One image is written per record, numbered from 0, so image3 must not exist with only
            // three records.
            string[] images = Enumerable.Range(0, 4).Select(i => "c:\\temp\\image" + i + ".png").ToArray();
            Assert.Equal(new[] { true, true, true, false }, images.Select(File.Exists));
            Bitmap[] pictures = images.Take(3).Select(f => new Bitmap(f)).ToArray();
            // Counts dark pixels inside the text box's area, 400..700 by 50..200, so a longer text
            // gives more ink.
            Func<Bitmap, int> ink = b => Enumerable.Range(400, 300).Sum(x => Enumerable.Range(50, 150).Count(y => b.GetPixel(x, y).GetBrightness() < 0.3));
            Assert.True(ink(pictures[0]) < ink(pictures[1]) && ink(pictures[1]) < ink(pictures[2]));
            // The merge mode must be off again once the export has finished.
            Assert.False(General.IsMailMerge);
            int alpha = ink(pictures[0]);
            foreach (Bitmap b in pictures) b.Dispose();
            foreach (string f in images.Take(3)) File.Delete(f);
            // a file of one record
            File.WriteAllLines("c:\\mailmergetext.txt", new[] { "unit¬strength", "Delta¬40000" });
            // With a single record, Answer must return an empty string, and image0 is still
            // written; its longer text gives more ink than the Alpha picture.
            Assert.Equal("", Answer(DialogResult.OK, () => Export(s, "png", "1", 1, true)));
            using (Bitmap b = new Bitmap(images[0]))
                Assert.True(ink(b) > alpha);
            File.Delete(images[0]);
            File.Delete("c:\\mailmergetext.txt");
        }

        [Fact]
        public void ViewPortIsExportedOverItsPartOfTheBackgroundImage()
        {
            Shapes s = Map();
            // A 20 by 10 picture, red on its left half and blue on its right, stretched over the
            // whole 720-wide map.
            Bitmap halves = new Bitmap(20, 10);
            using (Graphics g = Graphics.FromImage(halves))
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, 10, 0, 10, 10);
            }
            s.MapBackGroundImage = new ImageItem(halves, "halves", Guid.NewGuid());
            s.BackgroundImageStyle = BackgroundImageStyle.Stretch;
            s.Layers[0].list.Add(new ViewPort(300, 400, 400, 450) { Name = "South", Selected = false });
            string file = Export(s, "png", "1", 2);
            // the port's right part lies over the blue half, which starts at x 360
            using (Bitmap b = new Bitmap(file))
            {
                // At zoom 1, picture x 40 is map x 340, left of 360 and so red; picture x 80 is
                // map x 380 and so blue.
                Assert.True(Maps.Same(Color.Red, b.GetPixel(40, 25)));
                Assert.True(Maps.Same(Color.Blue, b.GetPixel(80, 25)));
            }
            File.Delete(file);
        }

        [Fact]
        public void ExportAsksBeforeReplacingAFileWhoseNameWasTypedAfterTheDialog()
        {
            // GetTempFileName creates the file empty, so a length of zero afterwards shows nothing
            // was written to it.
            string file = Path.GetTempFileName();
            using (ExportForm form = new ExportForm(Map(), Path.GetTempPath()))
            {
                form.Show();
                // a name picked in the file dialog, then another typed over it
                typeof(ExportForm).GetField("_fileDialogUsed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                Field<TextBox>(form, "uxFileName").Text = file;
                MethodInfo export = typeof(ExportForm).GetMethod("uxExport_Click", BindingFlags.NonPublic | BindingFlags.Instance);
                // Answer must return Export for the prompt, and replying No must leave the file as
                // it was.
                Assert.Equal("Export", Answer(DialogResult.No, () => export.Invoke(form, new object[] { null, null })));
            }
            Assert.Equal(0, new FileInfo(file).Length);
            File.Delete(file);
        }

        [Fact]
        public void ZoomTypedAsLettersIsRefused()
        {
            using (ExportForm form = new ExportForm(Map(), Path.GetTempPath()))
            {
                TextBox zoom = Field<TextBox>(form, "uxZoom");
                zoom.Text = "2";
                // The form is never shown here; text made of letters must be turned back to the
                // last number.
                zoom.Text = "two";
                Assert.Equal("2", zoom.Text);
            }
        }
    }
}
