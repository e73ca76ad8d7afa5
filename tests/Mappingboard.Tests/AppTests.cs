/*
 * Drives a live MainForm by calling its protected mouse handlers through reflection, then checks
 * what the canvas, the property grid, the layer controls and the trial check end up holding. Open
 * shows the window and pumps messages until the toolbox has tabs. Choose picks a toolbox entry,
 * and Mouse and Drag then act on the canvas as the chosen tool. The trial test edits registry
 * values below HKLM\SOFTWARE and puts back what it found in a finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrawingBoard;
using Microsoft.Win32;
using Xunit;

namespace Mappingboard.Tests
{
    /// <summary>
    /// The main window as Program starts it, worked with the mouse as a user would.
    /// </summary>
    public class AppTests
    {
        internal static MainForm Open()
        {
            MainForm form = new MainForm();
            form.Show();
            // Pumps pending messages until the toolbox has at least one tab, giving up after 20
            // rounds; the form is returned either way, and tests that read TabPages[0] or the
            // selected tab rely on it having filled.
            for (int i = 0; i < 20 && form.toolbox.TabCount == 0; i++)
                Application.DoEvents();
            return form;
        }

        internal static void Mouse(Control c, string what, int x, int y, int clicks = 1)
        {
            // NonPublic | Instance finds protected handlers such as OnMouseDown; the event always
            // uses the left button with a wheel delta of 0, and a double click passes clicks = 2.
            c.GetType().GetMethod(what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0) });
        }

        internal static void Choose(MainForm form, string entry)
        {
            // Takes the selected tab's first control to be its item list; First throws if no
            // item's text matches the entry exactly.
            ListView items = (ListView)form.toolbox.SelectedTab.Controls[0];
            items.Items.Cast<ListViewItem>().First(i => i.Text == entry).Selected = true;
        }

        /// <summary>
        /// Runs an action, giving the answer to each message box that it shows; returns the
        /// captions of those boxes.
        /// </summary>
        internal static string Answer(DialogResult answer, Action act)
        {
            string captions = "";
            // A Windows Forms timer ticks on the UI thread only while messages are pumped, for
            // example inside a modal box's own loop, so boxes are answered while act is still
            // running; once the using block ends, the timer is disposed and later boxes are not
            // answered.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (o, e) =>
                {
                    // The matches are copied with ToArray before looping because setting
                    // DialogResult closes a modal form, and that can change OpenForms during the
                    // loop.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        // Captions are joined with no separator, and a box seen on two ticks adds
                        // its caption twice.
                        captions += box.Text;
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                act();
            }
            return captions;
        }

        internal static void Drag(Control c, int x, int y, int x1, int y1)
        {
            // One move jumps straight from the start point to the end point, with no steps in
            // between.
            Mouse(c, "OnMouseDown", x, y);
            Mouse(c, "OnMouseMove", x1, y1);
            Mouse(c, "OnMouseUp", x1, y1);
        }

        [Fact]
        public void TrialEndsSixteenDaysAfterTheFirstRun()
        {
            // On an unregistered copy, this writes the trial values if mb1 is absent, so the
            // search below has a key to find.
            Program.TrialOver();
            // the key that the trial keeps its values in
            RegistryKey software = Registry.LocalMachine.OpenSubKey("SOFTWARE");
            // Looks two levels below SOFTWARE, opening each key for writing, and takes the first
            // one that holds an mb1 value.
            RegistryKey key = software.GetSubKeyNames().SelectMany(m => software.OpenSubKey(m).GetSubKeyNames().Select(p => software.OpenSubKey(m + "\\" + p, true)))
                .First(k => k.GetValue("mb1") != null);
            // Kept in the order mb1, mb2, test; an entry is null where the value did not exist.
            object[] saved = new[] { "mb1", "mb2", "test" }.Select(n => key.GetValue(n)).ToArray();
            try
            {
                // With all three values gone, the next TrialOver sees no mb1 and writes fresh
                // values, as on a first run.
                foreach (string n in new[] { "mb1", "mb2", "test" }) key.DeleteValue(n, false);
                Assert.False(Program.TrialOver());
                // Right after that first run, DaysRemaining is 14.
                Assert.Equal(15, EncryptionTest.DaysRemaining() + 1);
                // Backdating the stored start by 16 days makes DaysRemaining negative, which ends
                // the trial.
                EncryptionTest.WriteRegEncrypted("mb1", DateTime.Now.AddDays(-16).ToShortDateString());
                Assert.True(Program.TrialOver());
            }
            finally
            {
                // Values that were absent are deleted again; the others are written back as
                // Binary.
                string[] names = { "mb1", "mb2", "test" };
                for (int i = 0; i < 3; i++)
                    if (saved[i] == null) key.DeleteValue(names[i], false);
                    else key.SetValue(names[i], saved[i], RegistryValueKind.Binary);
            }
        }

        [Fact]
        public void WindowOffersTheTemplateAndDrawsWhatTheMouseDoes()
        {
            using (MainForm form = Open())
            {
                Assert.Equal("DefaultTerrain", form.toolbox.TabPages[0].Text);
                vectShapes canvas = form.canvas;
                Assert.Equal(System.Drawing.Color.Beige, canvas.s.BackColor);
                Choose(form, "Road");
                // Two clicks place the road's points at (100,100) and (300,140), and the double
                // click on the last point finishes the line.
                Mouse(canvas, "OnMouseDown", 100, 100);
                Mouse(canvas, "OnMouseUp", 100, 100);
                Mouse(canvas, "OnMouseDown", 300, 140);
                Mouse(canvas, "OnMouseUp", 300, 140);
                Mouse(canvas, "OnMouseDoubleClick", 300, 140, 2);
                LinearTerrain road = Assert.IsType<LinearTerrain>(canvas.s.Layers[0].list.Single());
                Assert.Equal("Road", road.TerrainType);
                Assert.Equal(new[] { 100, 100, 300, 140 }, new[] { road.X, road.Y, road.X1, road.Y1 });
                // The new shape becomes the grid's selected object.
                Assert.Same(road, form.grid.SelectedObject);

                Choose(form, "Military Symbol");
                // Dragging gives the symbol its frame from the two corners, and it is added after
                // the road.
                Drag(canvas, 400, 200, 480, 250);
                Assert.IsType<MilitarySymbol>(canvas.s.Layers[0].list[1]);
                Choose(form, "Fence");
                Drag(canvas, 400, 300, 480, 350);
                // Fence is made as a plain Symbol, not a MilitarySymbol.
                Assert.IsType<Symbol>(canvas.s.Layers[0].list[2]);

                Choose(form, "Select");
                // (200,120) lies on the road: at x 200, halfway along, y is 100 + 40 / 2 = 120.
                Mouse(canvas, "OnMouseDown", 200, 120);
                Mouse(canvas, "OnMouseUp", 200, 120);
                Assert.Equal(new Ele[] { road }, canvas.s.getSelectedList());
                Assert.Same(road, form.grid.SelectedObject);
                // A click on an empty spot clears the selection, and the grid shows the canvas
                // wrapper again.
                Mouse(canvas, "OnMouseDown", 10, 400);
                Mouse(canvas, "OnMouseUp", 10, 400);
                Assert.IsType<VectShapesPropertyGridWrapper>(form.grid.SelectedObject);
            }
        }

        [Fact]
        public void CanvasSettingsInTheGridResizeTheCanvas()
        {
            using (MainForm form = Open())
            {
                var wrapper = (VectShapesPropertyGridWrapper)form.grid.SelectedObject;
                int width = form.canvas.Width;
                wrapper.MarginLeft = 30;
                // At zoom 1 the left margin adds its pixels straight onto the canvas width.
                Assert.Equal(width + 30, form.canvas.Width);
                wrapper.Zoom = 2;
                // The width is zoom × (map pixels + margin) + 1, so 2 × (720 + 30) + 1 = 1501.
                Assert.Equal(2 * (720 + 30) + 1, form.canvas.Width);
                wrapper.MapWidth = 3;
                // With MapWidth 3 the map is 360 pixels wide, so 2 × (360 + 30) + 1 = 781.
                Assert.Equal(2 * (360 + 30) + 1, form.canvas.Width);
            }
        }

        [Fact]
        public void LayersAreAddedMovedSelectedAndDeleted()
        {
            using (MainForm form = Open())
            {
                // The only button in Panel2 of the form's single SplitContainer adds a layer;
                // after two clicks there are three.
                Button add = form.Controls.OfType<SplitContainer>().Single().Panel2.Controls.OfType<Button>().Single();
                add.PerformClick();
                add.PerformClick();
                Assert.Equal(new[] { "Layer 1", "Layer 2", "Layer 3" }, form.canvas.s.Layers.Select(l => l.Name));
                // Reads the private cmdUp or cmdDelete button of the LayerControl at index i in
                // the layers panel.
                Func<int, string, Button> button = (i, name) => (Button)typeof(LayerControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form.layers.Controls[i]);
                // The control at index 2 belongs to Layer 3; moving it up swaps it with Layer 2
                // and makes index 1 the current layer.
                button(2, "cmdUp").PerformClick();
                Assert.Equal(new[] { "Layer 1", "Layer 3", "Layer 2" }, form.canvas.s.Layers.Select(l => l.Name));
                Assert.Equal(1, form.canvas.s.CurrentLayer);
                Choose(form, "Military Symbol");
                Drag(form.canvas, 400, 200, 480, 250);
                // The new symbol goes into the current layer, which now holds Layer 3.
                Assert.Single(form.canvas.s.Layers[1].list);
                button(0, "cmdDelete").PerformClick();
                Assert.Equal(new[] { "Layer 3", "Layer 2" }, form.canvas.s.Layers.Select(l => l.Name));
                Assert.Equal(2, form.layers.Controls.Count);
                // After all three layers are deleted, drawing still finds exactly one layer, and
                // the new Rect is the only shape in it.
                button(1, "cmdDelete").PerformClick();
                button(0, "cmdDelete").PerformClick();
                Choose(form, "Rect");
                Drag(form.canvas, 100, 100, 200, 200);
                Assert.IsType<Rect>(form.canvas.s.Layers.Single().list.Single());
            }
        }
    }
}
