/*
 * Drives the main form's canvas through the tool choices and drags a user makes, then checks the
 * shapes' corners, rotation and the first layer's list. Each test opens a form, picks an entry by
 * name, draws or selects by dragging, and reads the result back from layer 0. Undo, delete, group
 * and ungroup are called on the canvas directly. The plugin test also sends its shape through a
 * saved map file and a saved feature file and checks that it draws the same way afterwards.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using DrawingBoard;
using Xunit;
using static Mappingboard.Tests.AppTests;

namespace Mappingboard.Tests
{
    public class EditingTests
    {
        /// <summary>
        /// Packs X, Y, X1 and Y1 in that order so a whole bounding box can be compared in one
        /// assertion.
        /// </summary>
        static int[] Corners(Ele e)
        {
            return new[] { e.X, e.Y, e.X1, e.Y1 };
        }

        [Fact]
        public void EveryDrawingShapeIsPlacedMovedResizedUndoneAndDeleted()
        {
            using (MainForm form = Open())
            {
                vectShapes canvas = form.canvas;
                // Each name is both the tool entry chosen and the class name the placed shape must
                // have.
                foreach (string shape in new[] { "Rect", "ViewPort", "Linea", "Stext", "BoxTesto", "Ell", "RRect", "Arc", "ImgBox" })
                {
                    Choose(form, shape);
                    Drag(canvas, 100, 100, 200, 160);
                    Ele e = canvas.s.Layers[0].list.Single();
                    Assert.Equal(shape, e.GetType().Name);
                    Choose(form, "Select");
                    // Dragging from inside the shape moves it: the offset of 20, 20 turns
                    // 100,100,200,160 into 120,120,220,180.
                    Drag(canvas, 150, 130, 170, 150);
                    Assert.Equal(new[] { 120, 120, 220, 180 }, Corners(e));
                    // Starting the drag on the moved lower-right corner at 220,180 resizes the
                    // shape instead, so only X1 and Y1 follow the mouse.
                    Drag(canvas, 220, 180, 240, 200);
                    Assert.Equal(new[] { 120, 120, 240, 200 }, Corners(e));
                    // The rotation is set on the field directly, yet one Undo must bring back both
                    // the placed corners and a rotation of zero.
                    e._rotation = 30;
                    canvas.Undo();
                    Assert.Equal(new[] { 100, 100, 200, 160 }, Corners(e));
                    Assert.Equal(0, e._rotation);
                    canvas.DeleteSelected();
                    Assert.Empty(canvas.s.Layers[0].list);
                }
            }
        }

        [Fact]
        public void RectangleResizesFromEachHandleAndTurnsFromItsRotationHandle()
        {
            using (MainForm form = Open())
            {
                vectShapes canvas = form.canvas;
                Choose(form, "Rect");
                Drag(canvas, 100, 100, 200, 160);
                Rect r = (Rect)canvas.s.Layers[0].list.Single();
                Choose(form, "Select");
                // The handles run clockwise from the top-left, and each is dragged by 10, 5. Only
                // the edges a handle owns move: the top-middle one changes Y alone to 105, and the
                // left-middle one changes X alone to 110.
                var handles = new[]
                {
                    new { x = 100, y = 100, to = new[] { 110, 105, 200, 160 } }, new { x = 150, y = 100, to = new[] { 100, 105, 200, 160 } },
                    new { x = 200, y = 100, to = new[] { 100, 105, 210, 160 } }, new { x = 200, y = 130, to = new[] { 100, 100, 210, 160 } },
                    new { x = 200, y = 160, to = new[] { 100, 100, 210, 165 } }, new { x = 150, y = 160, to = new[] { 100, 100, 200, 165 } },
                    new { x = 100, y = 160, to = new[] { 110, 100, 200, 165 } }, new { x = 100, y = 130, to = new[] { 110, 100, 200, 160 } },
                };
                foreach (var h in handles)
                {
                    Drag(canvas, h.x, h.y, h.x + 10, h.y + 5);
                    Assert.Equal(h.to, Corners(r));
                    // Undo after every handle, so the next drag starts from the original
                    // 100,100,200,160 box.
                    canvas.Undo();
                }
                // The rotation handle sits 20 above the middle of the top edge. Dragging it to a
                // point level with the centre at 150,130 and to its right is a quarter turn, so
                // Rotation reads 90 and the box stays put.
                Drag(canvas, 150, 80, 250, 130);
                Assert.Equal(90, r.Rotation);
                Assert.Equal(new[] { 100, 100, 200, 160 }, Corners(r));
            }
        }

        [Fact]
        public void GroupResizesItsMembersByTheirSettingsZoomsThemAllAndUngroups()
        {
            using (MainForm form = Open())
            {
                vectShapes canvas = form.canvas;
                Rect a = new Rect(100, 100, 150, 150), b = new Rect(200, 100, 250, 150), c = new Rect(100, 200, 150, 250);
                // b follows the group on its left and right edges, and c ignores every edge, while
                // a keeps the default settings.
                b.OnGrpXRes = b.OnGrpX1Res = OnGroupResize.Resize;
                c.OnGrpXRes = c.OnGrpX1Res = c.OnGrpYRes = c.OnGrpY1Res = OnGroupResize.Nothing;
                canvas.s.Layers[0].list.AddRange(new[] { a, b, c });
                canvas.GroupSelected();
                Group g = Assert.IsType<Group>(canvas.s.Layers[0].list.Single());
                Assert.Equal(new[] { 100, 100, 250, 250 }, Corners(g));
                Choose(form, "Select");
                // The right-middle handle doubles the group's width from 150 to 300. a keeps its
                // width of 50 and moves its centre from 25 to 50 past the left edge, which gives
                // 125..175. b's edges scale to 300..400, and c stays where it was.
                Drag(canvas, 250, 175, 400, 175);
                Assert.Equal(new[] { 125, 100, 175, 150 }, Corners(a));
                Assert.Equal(new[] { 300, 100, 400, 150 }, Corners(b));
                Assert.Equal(new[] { 100, 200, 150, 250 }, Corners(c));
                // The bottom-right handle zooms: a purely horizontal drag from 400 to 700 doubles
                // the height too. The group becomes 100,100,700,400, and a scales from the group's
                // corner, 125..175 by 100..150 becoming 150..250 by 100..200.
                Drag(canvas, 400, 250, 700, 250);
                Assert.Equal(new[] { 100, 100, 700, 400 }, Corners(g));
                Assert.Equal(new[] { 150, 100, 250, 200 }, Corners(a));
                canvas.UngroupSelected();
                // Ungrouping puts the same three instances back in their original order.
                Assert.Equal(new Ele[] { a, b, c }, canvas.s.Layers[0].list);
            }
        }

        [Fact]
        public void PluginShapeIsPlacedAndDrawnAgainAfterTheMapIsSavedAndOpened()
        {
            using (MainForm form = Open())
            {
                Choose(form, "CompassPlugin");
                Drag(form.canvas, 100, 100, 200, 200);
                PluginShape p = Assert.IsType<PluginShape>(form.canvas.s.Layers[0].list.Single());
                // Selection is cleared before each drawing and turned on again only for the
                // feature save, which stores the selected shapes.
                p.Selected = false;
                // The pixel at 150,180 lies inside the 100,100 to 200,200 box the plugin was
                // dragged into.
                Assert.True(Maps.Same(Color.DarkBlue, Maps.Draw(form.canvas.s).GetPixel(150, 180)));
                string file = Path.GetTempFileName() + ".mapz";
                General.Save(form.canvas.s, file);
                Shapes loaded = General.Load(file);
                File.Delete(file);
                Assert.True(Maps.Same(Color.DarkBlue, Maps.Draw(loaded).GetPixel(150, 180)));
                // saved as a feature and placed again from the file
                p.Selected = true;
                string features = Path.GetTempFileName();
                General.SaveFeature(form.canvas.s, features);
                form.NewMap();
                form.ChooseItem(new object[] { ItemType.None, "file:" + features });
                File.Delete(features);
                Assert.IsType<PluginShape>(form.canvas.s.Layers[0].list.Single()).Selected = false;
                Assert.True(Maps.Same(Color.DarkBlue, Maps.Draw(form.canvas.s).GetPixel(150, 180)));
            }
        }
    }
}
