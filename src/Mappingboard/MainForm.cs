/*
 * The main window: the toolbox of templates (a Tab each), the canvas in a scrolling panel, the
 * property grid and the layers, and the menus that open, save, export and print maps, keep
 * features and templates and edit the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrawingBoard;

namespace Mappingboard
{
    /// <summary>
    /// Builds the window in the constructor and loads the templates in OnShown: the default
    /// template first, then each other XML file in templates/. Each template gets a Tab whose
    /// ListView items carry a Tag of {ItemType, id}. Choosing an item ends any feature in progress
    /// and sets the canvas's CurrentItemType and CurrentItem. Choosing a tab makes its template
    /// General.DefaultProperties, which NewMap, terrain drawing and the Terrain menu all read. The
    /// canvas events keep the property grid and the layer icons in step with the map.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// These names are class names in the DrawingBoard namespace, which the canvas creates by
        /// reflection. The exception is Linea, which it builds directly from the drag's endpoints.
        /// </summary>
        private static readonly string[] DrawingShapes = { "Rect", "ViewPort", "Linea", "Stext", "BoxTesto", "Ell", "RRect", "Arc", "ImgBox" };

        internal vectShapes canvas = new vectShapes();
        internal TabControl toolbox = new TabControl();
        internal PropertyGrid grid = new PropertyGrid();
        internal FlowLayoutPanel layers = new FlowLayoutPanel();
        internal List<Tab> tabs = new List<Tab>();
        /// <summary>
        /// Templates already loaded, by name, so each template file is read once.
        /// </summary>
        private Dictionary<string, TerrainPropertiesList> _templates = new Dictionary<string, TerrainPropertiesList>();
        /// <summary>
        /// Shown in the property grid when nothing is selected.
        /// </summary>
        private VectShapesPropertyGridWrapper _wrapper;
        /// <summary>
        /// Path of the current map. Null means Save must ask for a name.
        /// </summary>
        internal string fileName;

        public MainForm()
        {
            Text = "Map Drawing Board";
            Size = new Size(1200, 800);
            // The canvas sizes itself to the map at the zoom, and this panel scrolls it when it is
            // larger than the window.
            Panel scroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = SystemColors.AppWorkspace };
            scroll.Controls.Add(canvas);
            toolbox.Dock = DockStyle.Left;
            toolbox.Width = 220;
            // Switching tabs switches the template in use.
            toolbox.SelectedIndexChanged += (o, e) => ChooseTab();
            Button addLayer = new Button { Text = "Add Layer", Dock = DockStyle.Top };
            // New layers are named by count. For example, with two layers the new one is "Layer
            // 3".
            addLayer.Click += (o, e) => { canvas.s.Layers.Add(new ShapeList { Name = "Layer " + (canvas.s.Layers.Count + 1) }); ShowLayers(); };
            layers.Dock = DockStyle.Fill;
            layers.AutoScroll = true;
            layers.FlowDirection = FlowDirection.TopDown;
            layers.WrapContents = false;
            grid.Dock = DockStyle.Fill;
            // A property edit can change the look of elements and layers, so the canvas and the
            // layer icons are both refreshed.
            grid.PropertyValueChanged += (o, e) => { canvas.Invalidate(); UpdateIcons(); };
            SplitContainer right = new SplitContainer { Dock = DockStyle.Right, Width = 280, Orientation = Orientation.Horizontal, SplitterDistance = 400 };
            right.Panel1.Controls.Add(grid);
            right.Panel2.Controls.Add(layers);
            right.Panel2.Controls.Add(addLayer);
            // WinForms lays out docked controls from the last added to the first. The menu,
            // toolbox and right panel therefore take their edges before the Fill panel, added
            // first, gets what remains.
            Controls.Add(scroll);
            Controls.Add(right);
            Controls.Add(toolbox);
            Controls.Add(Menus());
            // An empty selection shows the map's own options through _wrapper instead of a blank
            // grid. The handler reads _wrapper only when it runs, so creating it after subscribing
            // is enough.
            canvas.ObjectSelected += (o, e) => { grid.SelectedObjects = e.SelectedObjects.Length > 0 ? e.SelectedObjects : new object[] { _wrapper }; UpdateIcons(); };
            canvas.OptionChanged += (o, e) => grid.Refresh();
            canvas.ItemAdded += (o, e) => UpdateIcons();
            canvas.ItemRemoved += (o, e) => UpdateIcons();
            _wrapper = new VectShapesPropertyGridWrapper(canvas);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Without default properties, no tab is added and no map is created, so the canvas
            // keeps no map.
            General.LoadDefaults("DefaultTerrain.xml");
            if (General.DefaultProperties == null) return;
            string name = General.TemplateName;
            _templates[name] = General.DefaultProperties;
            AddTab(name);
            // The default template's own file is skipped because its tab was just added.
            foreach (string file in Directory.GetFiles(Path.Combine(General.ApplicationPath, "templates"), "*.xml"))
                if (Path.GetFileNameWithoutExtension(file) != name)
                    AddTab(Path.GetFileNameWithoutExtension(file));
            // Runs after DefaultProperties is set, since the new map is built from it.
            NewMap();
        }

        private MenuStrip Menus()
        {
            MenuStrip menu = new MenuStrip();
            Menu(menu, "&File", ("&New", NewMap), ("&Open...", OpenMap), ("&Save", () => SaveMap(false)),
                ("Save &As...", () => SaveMap(true)), ("&Export...", Export), ("&Print...", Print), ("E&xit", Close));
            Menu(menu, "&Edit", ("&Undo", canvas.Undo), ("&Delete", canvas.DeleteSelected),
                ("&Group", canvas.GroupSelected), ("U&ngroup", canvas.UngroupSelected));
            Menu(menu, "F&eatures", ("&Save Selected Features...", SaveFeatures), ("&Load Features...", LoadFeatures),
                ("Feature &Images...", () => { new ImageListForm().ShowDialog(this); canvas.Invalidate(); }));
            Menu(menu, "&Terrain", ("Set As &Default", SetAsDefault), ("&Reset To Default", () => ResetToDefault(false)),
                ("Reset To &Current Default", () => ResetToDefault(true)), ("Convert To &Linear", ConvertToLinear),
                ("&Save Template", () => General.SaveTemplate(General.DefaultProperties, toolbox.SelectedTab.Text)),
                ("&New Template...", NewTemplate));
            return menu;
        }

        private static void Menu(MenuStrip menu, string name, params (string text, Action action)[] items)
        {
            ToolStripMenuItem top = new ToolStripMenuItem(name);
            // Each (text, action) pair becomes one menu entry. The foreach variable is fresh on
            // each pass, so every entry's lambda runs its own action.
            foreach (var item in items)
                top.DropDownItems.Add(item.text, null, (o, e) => item.action());
            menu.Items.Add(top);
        }

        /// <summary>
        /// Adds a toolbox page for a template: its terrain entries, the symbols of features/, a
        /// military symbol, the drawing shapes and the plug-ins.
        /// </summary>
        internal Tab AddTab(string name)
        {
            // An existing tab with this caption is reused and its list rebuilt.
            Tab tab = tabs.FirstOrDefault(t => t.Caption == name);
            if (tab == null)
                tabs.Add(tab = new Tab(name));
            ListView items = new ListView { Dock = DockStyle.Fill, View = View.List, MultiSelect = false, HideSelection = false };
            // The first entry, Select, carries ItemType.None with a null id, which puts the canvas
            // back into selection mode.
            items.Items.Add(new ListViewItem("Select") { Tag = new object[] { ItemType.None, null } });
            TerrainPropertiesList template = Template(name);
            foreach (TerrainProperties tp in template.TerrainObjects)
            {
                // Entries with a FileName are saved features, tagged None with "file:" plus the
                // file name, so choosing one places them. Other entries draw Linear or Area
                // terrain by TerrainType and carry the entry's Id.
                bool saved = !string.IsNullOrEmpty(tp.FileName);
                ItemType type = saved ? ItemType.None : tp.TerrainType == "LINEAR" ? ItemType.Linear : ItemType.Area;
                items.Items.Add(new ListViewItem(tp.Name) { Tag = new object[] { type, saved ? "file:" + tp.FileName : tp.Id } });
            }
            string features = Path.Combine(General.ApplicationPath, "features");
            if (Directory.Exists(features))
                foreach (string file in Directory.GetFiles(features, "*.xml"))
                    items.Items.Add(new ListViewItem(Path.GetFileNameWithoutExtension(file)) { Tag = new object[] { ItemType.Symbol, Path.GetFileNameWithoutExtension(file) } });
            items.Items.Add(new ListViewItem("Military Symbol") { Tag = new object[] { ItemType.Object, "MilitarySymbol" } });
            foreach (string shape in DrawingShapes)
                items.Items.Add(new ListViewItem(shape) { Tag = new object[] { ItemType.Drawing, shape } });
            string plugins = Path.Combine(General.ApplicationPath, "plugins");
            if (Directory.Exists(plugins))
                foreach (string dll in Directory.GetFiles(plugins, "*.dll"))
                    foreach (Type t in Assembly.LoadFrom(dll).GetTypes().Where(t => typeof(IPlugin).IsAssignableFrom(t) && !t.IsAbstract))
                        items.Items.Add(new ListViewItem(t.Name) { Tag = new object[] { ItemType.Stamp, dll + "¬" + t.FullName } });
            // The change that clears the old selection fires with nothing selected, and it is
            // ignored here.
            items.SelectedIndexChanged += (o, e) => { if (items.SelectedItems.Count > 0) ChooseItem((object[])items.SelectedItems[0].Tag); };
            tab.Controls.Clear();
            tab.Controls.Add(items);
            if (!toolbox.TabPages.Contains(tab))
                toolbox.TabPages.Add(tab);
            return tab;
        }

        private TerrainPropertiesList Template(string name)
        {
            TerrainPropertiesList template;
            if (!_templates.TryGetValue(name, out template))
                _templates[name] = template = General.LoadTemplate(name);
            return template;
        }

        private void ChooseTab()
        {
            // The chosen template becomes General.DefaultProperties.
            if (toolbox.SelectedTab != null)
                General.DefaultProperties = Template(toolbox.SelectedTab.Text);
        }

        internal void ChooseItem(object[] item)
        {
            ItemType type = (ItemType)item[0];
            string id = (string)item[1];
            // EndFeature runs while the canvas still has the old item type, so a feature in
            // progress is finished as what it was being drawn as.
            canvas.EndFeature();
            // Saved entries are placed at once, and the canvas returns to selection mode.
            if (id != null && id.StartsWith("file:"))
            {
                PlaceSaved(General.DefaultProperties.GetTerrainProperties(id));
                type = ItemType.None;
            }
            else if (type == ItemType.Linear || type == ItemType.Area)
                General.DefaultProperties.GetTerrainProperties(id);
            canvas.CurrentItemType = type;
            canvas.CurrentItem = id;
        }

        /// <summary>
        /// Places the features kept in the file of a SAVED entry: a feature file or a .sobj file.
        /// </summary>
        private void PlaceSaved(TerrainProperties tp)
        {
            string file = General.GetPath(tp.FileName);
            // Files ending in .sobj go through LoadObj and others through LoadFeature. Each
            // element gets AfterLoad and is then added through the canvas, so the last one placed
            // ends up selected alone.
            IEnumerable list = file.EndsWith(".sobj") ? (IEnumerable)General.LoadObj(file) : General.LoadFeature(file);
            if (list == null) return;
            foreach (Ele ele in list)
            {
                ele.AfterLoad();
                canvas.Add(ele);
            }
        }

        internal void NewMap()
        {
            // Clearing the path makes the next Save ask for a name.
            fileName = null;
            canvas.SetShapes(new Shapes(General.DefaultProperties));
            ShowLayers();
        }

        private void OpenMap()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Maps (*.mapz;*.map)|*.mapz;*.map|All files|*.*" };
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            Shapes shapes;
            try
            {
                shapes = General.Load(dialog.FileName);
            }
            catch
            {
                MessageBox.Show("The map could not be opened", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            fileName = dialog.FileName;
            canvas.SetShapes(shapes);
            ShowLayers();
        }

        /// <summary>
        /// General.Save writes a compressed map; General.Load reads only names ending in .map as
        /// plain XML, so the compressed map is named .mapz.
        /// </summary>
        private void SaveMap(bool saveAs)
        {
            if (saveAs || fileName == null)
            {
                SaveFileDialog dialog = new SaveFileDialog { Filter = "Maps (*.mapz)|*.mapz", DefaultExt = "mapz" };
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                fileName = dialog.FileName;
            }
            General.Save(canvas.s, fileName);
        }

        private void Export()
        {
            // Export starts in the map's folder, or in the working directory for an unsaved map.
            new ExportForm(canvas.s, fileName == null ? Environment.CurrentDirectory : Path.GetDirectoryName(fileName)).ShowDialog(this);
        }

        private void Print()
        {
            PrintDialog dialog = new PrintDialog { UseEXDialog = true, PrinterSettings = new PrinterSettings() };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                PrintDocumentFor(dialog.PrinterSettings).Print();
        }

        /// <summary>
        /// A MapDocument for the printer, centred, with the margins as the export settings say, at
        /// the zoom that fits the map on the page.
        /// </summary>
        internal MapDocument PrintDocumentFor(PrinterSettings printer)
        {
            Shapes s = canvas.s;
            bool margins = s.ExportSettings.ShowMargins;
            Rectangle page = printer.DefaultPageSettings.Bounds;
            float width = s.MapPixelWidth + (margins ? s.MarginLeft + s.MarginRight : 0);
            float height = s.MapPixelHeight + (margins ? s.MarginTop + s.MarginBottom : 0);
            // The zoom is the smaller of the two page-to-map ratios. For example, a page 850 by
            // 1100 and a map 1000 by 800 without margins give min(0.85, 1.375) = 0.85.
            MapDocument document = new MapDocument(s, Math.Min(page.Width / width, page.Height / height), true, 0, 0, margins);
            document.PrinterSettings = printer;
            return document;
        }

        private void SaveFeatures()
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = "Features (*.xml)|*.xml", DefaultExt = "xml" };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                General.SaveFeature(canvas.s, dialog.FileName);
        }

        private void LoadFeatures()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Features (*.xml)|*.xml|All files|*.*" };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                PlaceSaved(new TerrainProperties { FileName = dialog.FileName });
        }

        private Ele SelectedFeature()
        {
            List<Ele> selected = canvas.s.getSelectedList();
            // A feature here means exactly one selected element that is linear or area terrain.
            return selected.Count == 1 && (selected[0] is LinearTerrain || selected[0] is AreaTerrain) ? selected[0] : null;
        }

        /// <summary>
        /// Makes the selected feature the default look of its entry in the current template.
        /// </summary>
        internal void SetAsDefault()
        {
            Ele feature = SelectedFeature();
            if (feature == null) return;
            string name = feature is LinearTerrain ? ((LinearTerrain)feature).TerrainType : ((AreaTerrain)feature).TerrainType;
            // The feature's TerrainType is matched against each entry's Name and the first match
            // is used. With no match nothing changes.
            TerrainProperties tp = General.DefaultProperties.TerrainObjects.FirstOrDefault(t => t.Name == name);
            if (tp != null)
                General.SetTerrainObject(tp, feature);
        }

        private void ResetToDefault(bool current)
        {
            Ele feature = SelectedFeature();
            // Saved first so it can be restored after the reset.
            TerrainProperties entry = General.DefaultProperties.CurrentTerrain;
            // Resetting to the current default needs a chosen entry of the same kind as the
            // feature. A plain reset uses the feature's own type and skips this check.
            if (current && (entry == null || entry.TerrainType != (feature is LinearTerrain ? "LINEAR" : "AREA"))) return;
            if (feature is LinearTerrain)
            {
                if (current) ((LinearTerrain)feature).ToCurrentDefault();
                else ((LinearTerrain)feature).ToDefault(((LinearTerrain)feature).TerrainType);
            }
            else if (feature is AreaTerrain)
            {
                if (current) ((AreaTerrain)feature).ToCurrentDefault();
                else ((AreaTerrain)feature).ToDefault(((AreaTerrain)feature).TerrainType);
            }
            // ToDefault's lookup makes the feature's entry current: the chosen entry stays current
            General.DefaultProperties.CurrentTerrain = entry;
            canvas.Selected();
        }

        private void ConvertToLinear()
        {
            AreaTerrain area = SelectedFeature() as AreaTerrain;
            TerrainProperties current = General.DefaultProperties.CurrentTerrain;
            // Needs a selected area and a current entry of type LINEAR.
            if (area == null || current == null || current.TerrainType != "LINEAR") return;
            area.ConvertToLinear(canvas.s);
            canvas.Selected();
        }

        private void NewTemplate()
        {
            NewTemplateForm form = new NewTemplateForm(tabs);
            if (form.ShowDialog(this) != DialogResult.OK) return;
            AddTemplate(form.TemplateName, form.CopyFrom);
        }

        /// <summary>
        /// Saves a new template, copied from another or empty for (None), and adds its tab.
        /// </summary>
        internal void AddTemplate(string name, string copyFrom)
        {
            // "(None)" starts an empty template. Any other name copies that template's saved file.
            // Selecting the new tab fires SelectedIndexChanged, which makes the template the
            // default.
            TerrainPropertiesList template = copyFrom == "(None)" ? new TerrainPropertiesList() : General.LoadTemplate(copyFrom);
            General.SaveTemplate(template, name);
            _templates[name] = template;
            toolbox.SelectedTab = AddTab(name);
        }

        /// <summary>
        /// Shows a LayerControl for each layer of the map.
        /// </summary>
        internal void ShowLayers()
        {
            // Rebuilds every layer control, so each control's index matches its position in the
            // list.
            layers.Controls.Clear();
            List<ShapeList> list = canvas.s.Layers;
            for (int i = 0; i < list.Count; i++)
            {
                LayerControl control = new LayerControl(list[i], i);
                // The current layer is highlighted.
                control.BackColor = i == canvas.s.CurrentLayer ? SystemColors.Highlight : SystemColors.Control;
                control.layerSelected += (c, e) => { canvas.s.CurrentLayer = c.Index; ShowLayers(); };
                control.moveUp += (c, e) => MoveLayer(c.Index, c.Index - 1);
                control.moveDown += (c, e) => MoveLayer(c.Index, c.Index + 1);
                // Deleting a layer makes the first layer current.
                control.deleteLayer += (c, e) => { list.RemoveAt(c.Index); canvas.s.CurrentLayer = 0; ShowLayers(); };
                // Any checkbox change on a layer control repaints the canvas.
                foreach (CheckBox box in control.Controls.OfType<CheckBox>())
                    box.CheckedChanged += (o, e) => canvas.Invalidate();
                control.UpdateIcon();
                layers.Controls.Add(control);
            }
            canvas.Invalidate();
        }

        private void MoveLayer(int from, int to)
        {
            List<ShapeList> list = canvas.s.Layers;
            // Moves past either end are ignored. For example, moving the top layer up gives index
            // -1. The moved layer becomes current.
            if (to < 0 || to >= list.Count) return;
            ShapeList layer = list[from];
            list.RemoveAt(from);
            list.Insert(to, layer);
            canvas.s.CurrentLayer = to;
            ShowLayers();
        }

        private void UpdateIcons()
        {
            foreach (LayerControl control in layers.Controls)
                control.UpdateIcon();
        }
    }
}
