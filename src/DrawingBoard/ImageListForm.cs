/*
 * Lets the user pick, add, rename or delete images in a WinForms dialog, showing two shared
 * collections in one list view with thumbnails. Load fills the list first from General.Images,
 * tagged "MAP", then from General.DefaultProperties.Images, tagged "TOOLBOX". Each list item's key
 * and image key are the image Guid as a string, which later handlers turn back into a Guid.
 * SelectedIndexChanged keeps _selectedImage in step with the list. The SelectedImage getter copies
 * a chosen toolbox image into General.Images before returning it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DrawingBoard
{
    public class ImageListForm : Form
    {
        /// <summary>
        /// Current choice; the SelectedImage setter fills it before the form is shown so Load can
        /// preselect the matching map item.
        /// </summary>
        private ImageItem _selectedImage;
        private bool _selectedItemIsToolboxOnly;
        public IWindowsFormsEditorService _wfes;
        private ListView lvImages;
        private System.Windows.Forms.ImageList uxImages;
        private Button cmdAdd;
        private Button cmdEdit;
        private Button cmdDelete;
        private PictureBox picPreview;
        private Button cmdOK;
        private Button cmdCancel;
        private Button cmdNoImage;
        private System.ComponentModel.IContainer components = null;
        public ImageListForm()
        {
            InitializeComponent();
        }

        private void ImageListForm_Load(object sender, EventArgs e)
        {
            // Map images go in first, so a toolbox image with the same id is skipped below and the
            // map entry wins.
            Dictionary<Guid, ImageItem> images = General.Images._images;

            foreach (KeyValuePair<Guid, ImageItem> objImage in images)
            {
                uxImages.Images.Add(objImage.Key.ToString(), objImage.Value.image);
                ListViewItem objListViewItem =
                    lvImages.Items.Add(objImage.Key.ToString(), objImage.Value.Name, objImage.Key.ToString());
                objListViewItem.Tag = "MAP";
                // Only map items can be preselected; toolbox entries are never marked selected on
                // load.
                if (_selectedImage != null && _selectedImage.Id.ToString() == objImage.Key.ToString()) {
                    objListViewItem.Selected = true;
                }
            }

            images = General.DefaultProperties.Images._images;

            foreach (KeyValuePair<Guid, ImageItem> objImage in images)
            {

                if (!uxImages.Images.ContainsKey(objImage.Value.Id.ToString()))
                {
                    uxImages.Images.Add(objImage.Key.ToString(), objImage.Value.image);
                    ListViewItem objListViewItem =
                        lvImages.Items.Add(objImage.Key.ToString(), objImage.Value.Name, objImage.Key.ToString());
                    objListViewItem.Tag = "TOOLBOX";
                }
            }
        }

        private void cmdAdd_Click(object sender, EventArgs e)
        {
            Guid id;
            var fileDialog = new OpenFileDialog();
            fileDialog.Title = "Load Image";

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string name = new FileInfo(fileDialog.FileName).Name;

                // The returned Guid becomes the thumbnail key and the item key, matching the
                // pairing Load uses.
                id = General.Images.Add(fileDialog.FileName, name);

                uxImages.Images.Add(id.ToString(), General.Images.GetImage(id));
                ListViewItem objListViewItem =
                    lvImages.Items.Add(id.ToString(), name, id.ToString());
                objListViewItem.Tag = "MAP";
                // MultiSelect is off, so clearing the one prior selection before selecting the new
                // item moves the selection to it.
                if (lvImages.SelectedItems.Count != 0) lvImages.SelectedItems[0].Selected = false;
                objListViewItem.Selected = true;
            }

            fileDialog.Dispose();
        }

        private void lvImages_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Label is null when the edit is cancelled or unchanged, so the stored name stays as
            // it was.
            if (e.Label == null) return;
            ListViewItem item = lvImages.Items[e.Item];
            // The Tag chooses which collection owns the item. This is the DrawingBoard ImageList
            // type, not the WinForms one behind uxImages.
            ImageList images = item.Tag.ToString() == "MAP" ? General.Images : General.DefaultProperties.Images;
            ImageItem img = images.GetImageItem(new Guid(item.ImageKey));
            img.Name = e.Label;
        }

        private void cmdEdit_Click(object sender, EventArgs e)
        {
            if (lvImages.SelectedItems.Count == 0)
            {
                MessageBox.Show("An image needs to be selected to edit", "Edit Image", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
            else if (
                MessageBox.Show(
                    "Changing an image will change the look of any feature that uses the image. Do you wish to continue?",
                    "Edit Image", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                var fileDialog = new OpenFileDialog();
                fileDialog.Title = "Load Image";


                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The bitmap is swapped on the shared ImageItem itself. The thumbnail and list
                    // entry are then rebuilt under the same key so the list shows the new picture.
                    Guid ImageID = new Guid(lvImages.SelectedItems[0].ImageKey);
                    ImageItem img = General.Images.GetImageItem(ImageID);
                    img.image = (Bitmap) Image.FromFile(fileDialog.FileName);
                    uxImages.Images.RemoveByKey(ImageID.ToString());
                    uxImages.Images.Add(ImageID.ToString(), img.image);
                    lvImages.Items.RemoveByKey(ImageID.ToString());
                    lvImages.Items.Add(ImageID.ToString(), img.Name, ImageID.ToString());
                }

                fileDialog.Dispose();
            }
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            if (lvImages.SelectedItems.Count == 0)
            {
                MessageBox.Show("An image needs to be selected to delete", "Delete Image", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
            else if (MessageBox.Show("Delete the selected image?", "Delete Image", MessageBoxButtons.YesNo,
                                     MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Guid ImageID = new Guid(lvImages.SelectedItems[0].ImageKey);
                uxImages.Images.RemoveByKey(ImageID.ToString());
                lvImages.Items.RemoveByKey(ImageID.ToString());
                ImageItem selected = General.Images.GetImageItem(ImageID);
                // The item is altered before removal, so anything still holding this ImageItem
                // reference sees Guid.Empty and a blank 1x1 bitmap.
                selected.Id = Guid.Empty;
                selected.image = new Bitmap(1, 1);
                General.Images.Remove(ImageID);
            }
        }

        private void ImageListForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void lvImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With MultiSelect off, SelectedItems[0] is the only selection.
            if (lvImages.SelectedItems.Count > 0)
            {
                if (lvImages.SelectedItems[0].Tag.ToString() == "MAP")
                {
                    _selectedImage = General.Images.GetImageItem(new Guid(lvImages.SelectedItems[0].ImageKey));
                    _selectedItemIsToolboxOnly = false;
                }
                else
                {
                    _selectedImage =
                        General.DefaultProperties.Images.GetImageItem(new Guid(lvImages.SelectedItems[0].ImageKey));
                    _selectedItemIsToolboxOnly = true;
                }

                // Toolbox images come from the default properties and are not deleted here, so
                // Delete is shown only for map items.
                cmdDelete.Visible = !_selectedItemIsToolboxOnly;
                picPreview.Image = _selectedImage.image;
            }
            else
            {
                // On deselection the preview keeps the last image; only the choice and the Delete
                // button are cleared.
                _selectedImage = null;
                cmdDelete.Visible = false;
            }
        }

        private void cmdNoImage_Click(object sender, EventArgs e)
        {
            // Closing with OK and a null choice lets the caller tell "no image" apart from Cancel.
            _selectedImage = null;
            DialogResult = DialogResult.OK;
            Close();
        }

        public ImageItem SelectedImage
        {
            get
            {
                // A toolbox pick is copied and added to General.Images. The caller gets the
                // map-owned item that Add returns, not the shared default.
                if (_selectedImage != null && lvImages.SelectedItems.Count > 0 && lvImages.SelectedItems[0].Tag.ToString() == "TOOLBOX")
                {
                    _selectedImage = _selectedImage.Copy();
                    _selectedImage = General.Images.Add(_selectedImage);
                }
                return _selectedImage;
            }
            set { _selectedImage = value; }
        }

        private void lvImages_DoubleClick(object sender, EventArgs e)
        {
            // Double-click accepts the item just selected, since SelectedIndexChanged has already
            // recorded it.
            DialogResult = DialogResult.OK;
            Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container, which owns uxImages and its thumbnails.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// LabelEdit enables renaming through AfterLabelEdit. The 100x100 32-bit ImageList sets the
        /// thumbnail size. OK and Cancel close the dialog through their DialogResult values.
        /// ControlBox is off, so the title bar has no close button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvImages = new System.Windows.Forms.ListView();
            this.uxImages = new System.Windows.Forms.ImageList(this.components);
            this.cmdAdd = new System.Windows.Forms.Button();
            this.cmdEdit = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdNoImage = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // lvImages
            // 
            this.lvImages.LabelEdit = true;
            this.lvImages.LargeImageList = this.uxImages;
            this.lvImages.Location = new System.Drawing.Point(13, 13);
            this.lvImages.MultiSelect = false;
            this.lvImages.Name = "lvImages";
            this.lvImages.Size = new System.Drawing.Size(329, 265);
            this.lvImages.TabIndex = 0;
            this.lvImages.UseCompatibleStateImageBehavior = false;
            this.lvImages.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvImages_AfterLabelEdit);
            this.lvImages.SelectedIndexChanged += new System.EventHandler(this.lvImages_SelectedIndexChanged);
            this.lvImages.DoubleClick += new System.EventHandler(this.lvImages_DoubleClick);
            // 
            // uxImages
            // 
            this.uxImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.uxImages.ImageSize = new System.Drawing.Size(100, 100);
            this.uxImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cmdAdd
            // 
            this.cmdAdd.Location = new System.Drawing.Point(20, 284);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new System.Drawing.Size(74, 29);
            this.cmdAdd.TabIndex = 1;
            this.cmdAdd.Text = "Add New...";
            this.cmdAdd.UseVisualStyleBackColor = true;
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // cmdEdit
            // 
            this.cmdEdit.Location = new System.Drawing.Point(101, 322);
            this.cmdEdit.Name = "cmdEdit";
            this.cmdEdit.Size = new System.Drawing.Size(74, 29);
            this.cmdEdit.TabIndex = 2;
            this.cmdEdit.Text = "Edit...";
            this.cmdEdit.UseVisualStyleBackColor = true;
            this.cmdEdit.Visible = false;
            this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
            // 
            // cmdDelete
            // 
            this.cmdDelete.Location = new System.Drawing.Point(101, 284);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Size = new System.Drawing.Size(74, 29);
            this.cmdDelete.TabIndex = 3;
            this.cmdDelete.Text = "Delete";
            this.cmdDelete.UseVisualStyleBackColor = true;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // picPreview
            // 
            this.picPreview.Location = new System.Drawing.Point(368, 15);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(302, 309);
            this.picPreview.TabIndex = 4;
            this.picPreview.TabStop = false;
            // 
            // cmdOK
            // 
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Location = new System.Drawing.Point(188, 359);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(74, 29);
            this.cmdOK.TabIndex = 5;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(268, 359);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(74, 29);
            this.cmdCancel.TabIndex = 6;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // cmdNoImage
            // 
            this.cmdNoImage.Location = new System.Drawing.Point(20, 359);
            this.cmdNoImage.Name = "cmdNoImage";
            this.cmdNoImage.Size = new System.Drawing.Size(74, 29);
            this.cmdNoImage.TabIndex = 7;
            this.cmdNoImage.Text = "No Image";
            this.cmdNoImage.UseVisualStyleBackColor = true;
            this.cmdNoImage.Click += new System.EventHandler(this.cmdNoImage_Click);
            // 
            // ImageListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 400);
            this.ControlBox = false;
            this.Controls.Add(this.cmdNoImage);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.picPreview);
            this.Controls.Add(this.cmdDelete);
            this.Controls.Add(this.cmdEdit);
            this.Controls.Add(this.cmdAdd);
            this.Controls.Add(this.lvImages);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ImageListForm";
            this.Text = "Feature Images";
            this.Load += new System.EventHandler(this.ImageListForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ImageListForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
