/*
 * Small types the drawing model names: the toolbox tab, the editor of image properties, the
 * emboss and unit size enums and the arguments of the canvas events.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DrawingBoard
{
    public enum EmbossMode { None }

    public enum MilitaryUnitSize { Squad, LargeSquad, Platoon, Company, Battalion, Regiment, Brigade, Division, Corps, Army, ArmyGroup }

    /// <summary>
    /// A page of the toolbox; its caption is the name of its template.
    /// </summary>
    public class Tab : TabPage
    {
        public Tab(string caption) : base(caption)
        {
        }

        public string Caption
        {
            get { return Text; }
        }
    }

    /// <summary>
    /// Edits an ImageItem property through ImageListForm.
    /// </summary>
    public class ImageTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            using (ImageListForm form = new ImageListForm())
            {
                form.SelectedImage = value as ImageItem;
                form._wfes = service;
                DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
                return result == DialogResult.OK ? form.SelectedImage : value;
            }
        }
    }

    public class PropertyEventArgs : EventArgs
    {
        public object[] SelectedObjects;

        public PropertyEventArgs(object[] selectedObjects)
        {
            SelectedObjects = selectedObjects;
        }
    }

    public class OptionEventArgs : EventArgs
    {
        public string Option;

        public OptionEventArgs(string option)
        {
            Option = option;
        }
    }

    public class ItemAddedEventArgs : EventArgs
    {
        public Ele Item;

        public ItemAddedEventArgs(Ele item)
        {
            Item = item;
        }
    }

    public class ItemRemovedEventArgs : EventArgs
    {
        public Ele Item;

        public ItemRemovedEventArgs(Ele item)
        {
            Item = item;
        }
    }
}
