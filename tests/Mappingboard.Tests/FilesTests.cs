/*
 * Checks the map editor's terrain features and templates. The tests cover placing features by
 * clicks, saving a feature as the default, converting an area into a line, resetting features to
 * their entries, placing shapes from saved files, renaming template images and adding templates.
 * Place is the shared step: it chooses an entry, presses and releases the mouse at each point,
 * then ends the feature. Tests that change the shipped default template restore its file and
 * reload it, and the files the tests write are deleted when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DrawingBoard;
using Xunit;
using static Mappingboard.Tests.AppTests;

namespace Mappingboard.Tests
{
    public class FilesTests
    {
        /// <summary>
        /// Takes the points as x, y pairs; each pair is a press and release at one spot, and
        /// EndFeature closes the feature after the last one.
        /// </summary>
        static void Place(MainForm form, string entry, params int[] xy)
        {
            Choose(form, entry);
            for (int i = 0; i < xy.Length; i += 2)
            {
                Mouse(form.canvas, "OnMouseDown", xy[i], xy[i + 1]);
                Mouse(form.canvas, "OnMouseUp", xy[i], xy[i + 1]);
            }
            form.canvas.EndFeature();
        }

        [Fact]
        public void FeatureSetAsDefaultAndSavedDrawsNewFeaturesThatWay()
        {
            string file = Path.Combine(General.ApplicationPath, "templates", "DefaultTerrain.xml");
            // The shipped template is kept as text so the finally block can write it back even
            // when an assertion fails.
            string original = File.ReadAllText(file);
            try
            {
                using (MainForm form = Open())
                {
                    Place(form, "Wood", 100, 100, 200, 100, 200, 200);
                    AreaTerrain wood = (AreaTerrain)form.canvas.s.Layers[0].list.Single();
                    wood.FillColor = Color.Red;
                    wood.FillMode = TerrainFillMode.ImageFill;
                    // A copy of Field's fill image, whose top-left pixel is 230,200,60; that value
                    // is checked on the new wood later.
                    wood.FillImage = General.DefaultProperties.GetTerrainProperties("Field").FillImageItem.Copy();
                    // SetAsDefault and SaveTemplate write the wood's look into DefaultTerrain.xml,
                    // which LoadDefaults reads back before the second form opens.
                    form.SetAsDefault();
                    General.SaveTemplate(General.DefaultProperties, "DefaultTerrain");
                }
                General.LoadDefaults("DefaultTerrain.xml");
                using (MainForm form = Open())
                {
                    Place(form, "Wood", 100, 100, 200, 100, 200, 200);
                    AreaTerrain wood = (AreaTerrain)form.canvas.s.Layers[0].list.Single();
                    Assert.Equal(Color.Red.ToArgb(), wood.FillColor.ToArgb());
                    Assert.Equal(TerrainFillMode.ImageFill, wood.FillMode);
                    // Matching the pixel shows the image itself was saved with the template and
                    // not only its settings.
                    Assert.Equal(Color.FromArgb(230, 200, 60).ToArgb(), wood.FillImage.image.GetPixel(0, 0).ToArgb());
                }
            }
            finally
            {
                File.WriteAllText(file, original);
                // Reloading after the restore puts the defaults back for the tests that follow.
                General.LoadDefaults("DefaultTerrain.xml");
            }
        }

        [Fact]
        public void AreaConvertsToALinearFeatureOfTheCurrentEntry()
        {
            using (MainForm form = Open())
            {
                // An area with points 100,100, 200,100 and 200,200, stored relative to its 100,100
                // corner.
                Place(form, "Wood", 100, 100, 200, 100, 200, 200);
                AreaTerrain wood = (AreaTerrain)form.canvas.s.Layers[0].list.Single();
                Choose(form, "Road");
                wood.Selected = true;
                // ConvertToLinear is private and takes no arguments; it turns the selected area
                // into a feature of the current entry, Road.
                typeof(MainForm).GetMethod("ConvertToLinear", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                LinearTerrain road = Assert.IsType<LinearTerrain>(form.canvas.s.Layers[0].list.Single());
                Assert.Equal("Road", road.TerrainType);
                Assert.Equal(2, road.Pens.Count);
                // The points stay relative to the bounds, so X reads 0, 100, 100 and the box is
                // unchanged.
                Assert.Equal(new[] { 0, 100, 100 }, road.Points.Cast<PointWr>().Select(p => p.X));
                Assert.Equal(new[] { 100, 100, 200, 200 }, new[] { road.X, road.Y, road.X1, road.Y1 });
            }
        }

        [Fact]
        public void TemplateImageIsRenamedInFeatureImages()
        {
            using (MainForm form = Open())
            using (ImageListForm images = new ImageListForm())
            {
                // a template image, which the list does not select when it opens
                ImageItem wheatImage = General.DefaultProperties.GetTerrainProperties("Field").FillImageItem;
                // The image set before Show must still be the selected one after the list has
                // opened.
                images.SelectedImage = wheatImage;
                images.Show();
                Assert.Same(wheatImage, images.SelectedImage);
                ListView list = (ListView)typeof(ImageListForm).GetField("lvImages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(images);
                ListViewItem wheat = list.Items.Cast<ListViewItem>().Single(i => i.Text == "Wheat");
                // The private label-edit handler is called with the list and the new name for
                // Wheat's row. ImageKey holds the image's Guid as text, which then finds the
                // renamed item.
                typeof(ImageListForm).GetMethod("lvImages_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(images, new object[] { list, new LabelEditEventArgs(wheat.Index, "Barley") });
                Assert.Equal("Barley", General.DefaultProperties.Images.GetImageItem(new Guid(wheat.ImageKey)).Name);
            }
        }

        [Fact]
        public void ResetToCurrentDefaultActsOnlyWithAnEntryOfTheFeaturesKind()
        {
            using (MainForm form = Open())
            {
                Place(form, "Road", 100, 100, 200, 100);
                LinearTerrain road = (LinearTerrain)form.canvas.s.Layers[0].list.Single();
                MethodInfo reset = typeof(MainForm).GetMethod("ResetToDefault", BindingFlags.NonPublic | BindingFlags.Instance);
                Choose(form, "Wood");
                // Passing true resets with the chosen entry; Wood is an area entry, so the road
                // keeps its 2 pens and stays straight.
                reset.Invoke(form, new object[] { true });
                Assert.Equal(2, road.Pens.Count);
                Assert.False(road.Curved);
                Choose(form, "River");
                // River is a linear entry, so this reset applies and the road becomes curved.
                reset.Invoke(form, new object[] { true });
                Assert.True(road.Curved);
                // Reset To Default takes the feature's own entry, and the chosen entry stays current
                Place(form, "Marsh", 100, 200, 200, 200, 200, 300);
                AreaTerrain marsh = (AreaTerrain)form.canvas.s.Layers[0].list.Last();
                marsh.Hatched = false;
                // Deselecting the road leaves the marsh as the only feature the reset can touch.
                road.Selected = false;
                Choose(form, "Wood");
                reset.Invoke(form, new object[] { false });
                Assert.True(marsh.Hatched);
                Assert.Equal("Wood", General.DefaultProperties.CurrentTerrain.Name);
            }
        }

        [Fact]
        public void SavedEntriesPlaceTheFeaturesOfAFeatureFileOrAnObjectFile()
        {
            using (MainForm form = Open())
            {
                Place(form, "Road", 10, 10, 100, 10);
                Place(form, "Marsh", 100, 100, 200, 100, 200, 200);
                // Both features are selected so that SaveFeature stores both of them.
                foreach (Ele e in form.canvas.s.Layers[0].list) e.Selected = true;
                string features = Path.GetTempFileName(), objects = Path.GetTempFileName() + ".sobj";
                General.SaveFeature(form.canvas.s, features);
                // The object file holds the layer's shapes as an ArrayList written with
                // BinaryFormatter, under a .sobj extension.
                using (Stream s = File.Create(objects))
                    new BinaryFormatter().Serialize(s, new ArrayList(form.canvas.s.Layers[0].list));
                form.NewMap();
                // Each file adds its two shapes, road then marsh, in saved order. The marsh keeps
                // its hatching, and the current item type ends as None even though Linear was
                // passed.
                form.ChooseItem(new object[] { ItemType.Linear, "file:" + features });
                form.ChooseItem(new object[] { ItemType.Linear, "file:" + objects });
                // This is the live list, so its count later shows whether the refused file added
                // anything.
                List<Ele> placed = form.canvas.s.Layers[0].list;
                Assert.Equal(new[] { "LinearTerrain", "AreaTerrain", "LinearTerrain", "AreaTerrain" }, placed.Select(e => e.GetType().Name));
                Assert.True(((AreaTerrain)placed[3]).Hatched);
                Assert.Equal(ItemType.None, form.canvas.CurrentItemType);
                // an object file holding what no shape is made of is refused
                using (Stream s = File.Create(objects))
                    new BinaryFormatter().Serialize(s, new ArrayList { new Version(1, 2) });
                // Answer must return the text Load error: for the file holding a Version.
                Assert.Equal("Load error:", Answer(DialogResult.OK, () => form.ChooseItem(new object[] { ItemType.Linear, "file:" + objects })));
                Assert.Equal(4, placed.Count);
                File.Delete(features);
                File.Delete(objects);
            }
        }

        [Fact]
        public void NewTemplateIsCopiedAndShownAsATab()
        {
            using (MainForm form = Open())
            using (NewTemplateForm dialog = new NewTemplateForm(form.tabs))
            {
                TerrainPropertiesList original = General.DefaultProperties;
                dialog.Show();
                // The dialog starts out copying from the only tab, DefaultTerrain.
                Assert.Equal("DefaultTerrain", dialog.CopyFrom);
                TextBox name = (TextBox)typeof(NewTemplateForm).GetField("uxName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                name.Text = "Desert";
                // AddTemplate writes Desert.xml, adds and selects a Desert tab, and puts new
                // defaults in place whose entries still include Road.
                form.AddTemplate(dialog.TemplateName, dialog.CopyFrom);
                string file = Path.Combine(General.ApplicationPath, "templates", "Desert.xml");
                Assert.True(File.Exists(file));
                File.Delete(file);
                Assert.Equal("Desert", form.toolbox.SelectedTab.Text);
                Assert.NotSame(original, General.DefaultProperties);
                Assert.Equal(2, form.toolbox.TabCount);
                Assert.Contains("Road", ((ListView)form.toolbox.SelectedTab.Controls[0]).Items.Cast<ListViewItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void NewTemplateFormWarnsOfABlankOrRepeatedName()
        {
            using (NewTemplateForm dialog = new NewTemplateForm(new List<Tab> { new Tab("DefaultTerrain") }))
            {
                dialog.Show();
                Func<string, Control> field = n => (Control)typeof(NewTemplateForm).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                // The uniqueness check must ignore case and trailing spaces, so defaultterrain
                // followed by a space clashes with DefaultTerrain.
                foreach (var c in new[] { new { name = "  ", warning = "Template name cannot be blank" }, new { name = "defaultterrain ", warning = "Tab name must be unique" } })
                {
                    field("uxName").Text = c.name;
                    dialog.DialogResult = DialogResult.OK;
                    // Closing with OK while the name is wrong must be refused, leaving the dialog
                    // visible and showing the warning.
                    dialog.Close();
                    Assert.Equal(c.warning, field("uxWarning").Text);
                    Assert.True(dialog.Visible);
                }
            }
        }
    }
}
