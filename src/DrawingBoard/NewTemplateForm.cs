/*
 * A dialog that asks for a name for a new tab and checks it against the caller's tab list when the
 * dialog closes. When it closes with OK, FormClosing keeps the form open and shows a warning if
 * the name is blank or already in use. TemplateName then returns the trimmed name and adds a
 * matching Tab to that same list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DrawingBoard
{
    public partial class NewTemplateForm : Form
    {
        /// <summary>
        /// This is the caller's own list, held by reference, so any Tab added here is visible to
        /// the caller.
        /// </summary>
        List<Tab> _tabs = null;

        public NewTemplateForm(List<Tab> tabs)
        {
            _tabs = tabs;
            InitializeComponent();
        }

        void GetTemplates()
        {
            // find template files, just filenames
            string startPath = System.IO.Path.Combine(Application.StartupPath, "templates");
            string[] files = Directory.GetFiles(startPath);
            uxTemplates.Items.Add("(None)");
            
            foreach (string file in files)
                uxTemplates.Items.Add(new FileInfo(file).Name.Replace(".xml", String.Empty));
            if (uxTemplates.Items.Count > 0) uxTemplates.SelectedItem = "DefaultTerrain";
        }

        private void NewTemplateForm_Load(object sender, EventArgs e)
        {
            GetTemplates();
        }

        /// <summary>
        /// The template that the new one is copied from, or (None).
        /// </summary>
        public string CopyFrom
        {
            get { return uxTemplates.SelectedItem == null ? "(None)" : uxTemplates.SelectedItem.ToString(); }
        }

        private void NewTemplateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close is checked; Cancel or the close box always lets the form close.
            if (DialogResult != DialogResult.OK)
                return;

            string tabName = uxName.Text.Trim();

            if (tabName.Length == 0)
            {
                e.Cancel = true;
                uxWarning.Text = "Template name cannot be blank";
                uxWarning.Visible = true;
                return;
            }

            foreach (Tab t in _tabs)
            {
                // Names are compared after trimming and without regard to case, so "Hills" clashes
                // with an existing tab "hills".
                if (t.Caption.ToLowerInvariant() == tabName.ToLowerInvariant())
                {
                    e.Cancel = true;
                    uxWarning.Text = "Tab name must be unique";
                    uxWarning.Visible = true;
                    break;
                }
            }
        }

        public string TemplateName
        {
            get 
            {
                // Each read of this property appends another Tab with the trimmed name to the
                // shared list.
                _tabs.Add(new Tab(uxName.Text.Trim()));
                return uxName.Text.Trim();
            }
        }
    }
}
