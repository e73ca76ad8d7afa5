namespace DrawingBoard
{
    partial class ExportForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxImageFormat = new System.Windows.Forms.ComboBox();
            this.uxFileName = new System.Windows.Forms.TextBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.uxZoom = new System.Windows.Forms.TextBox();
            this.uxZoomLabel = new System.Windows.Forms.Label();
            this.uxExport = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxQualityLabel = new System.Windows.Forms.Label();
            this.uxQuality = new System.Windows.Forms.TextBox();
            this.uxDrawGrid = new System.Windows.Forms.CheckBox();
            this.uxZoomTextures = new System.Windows.Forms.CheckBox();
            this.uxMailMerge = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.uxViewPort = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Filename:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Image Format:";
            // 
            // uxImageFormat
            // 
            this.uxImageFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxImageFormat.FormattingEnabled = true;
            this.uxImageFormat.Location = new System.Drawing.Point(120, 25);
            this.uxImageFormat.Name = "uxImageFormat";
            this.uxImageFormat.Size = new System.Drawing.Size(121, 21);
            this.uxImageFormat.TabIndex = 2;
            this.uxImageFormat.SelectedIndexChanged += new System.EventHandler(this.uxImageFormat_SelectedIndexChanged);
            // 
            // uxFileName
            // 
            this.uxFileName.Location = new System.Drawing.Point(120, 52);
            this.uxFileName.Name = "uxFileName";
            this.uxFileName.Size = new System.Drawing.Size(293, 20);
            this.uxFileName.TabIndex = 3;
            this.uxFileName.Text = "map1.png";
            this.uxFileName.TextChanged += new System.EventHandler(this.uxFileName_TextChanged);
            // 
            // uxBrowse
            // 
            this.uxBrowse.Location = new System.Drawing.Point(420, 52);
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.Size = new System.Drawing.Size(75, 23);
            this.uxBrowse.TabIndex = 4;
            this.uxBrowse.Text = "Browse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.uxBrowse_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 81);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Zoom:";
            // 
            // uxZoom
            // 
            this.uxZoom.Location = new System.Drawing.Point(120, 78);
            this.uxZoom.Name = "uxZoom";
            this.uxZoom.Size = new System.Drawing.Size(80, 20);
            this.uxZoom.TabIndex = 6;
            this.uxZoom.Text = "1";
            this.uxZoom.TextChanged += new System.EventHandler(this.uxZoom_TextChanged);
            this.uxZoom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.uxZoom_KeyPress);
            // 
            // uxZoomLabel
            // 
            this.uxZoomLabel.AutoSize = true;
            this.uxZoomLabel.Location = new System.Drawing.Point(205, 83);
            this.uxZoomLabel.Name = "uxZoomLabel";
            this.uxZoomLabel.Size = new System.Drawing.Size(0, 13);
            this.uxZoomLabel.TabIndex = 7;
            // 
            // uxExport
            // 
            this.uxExport.Location = new System.Drawing.Point(169, 212);
            this.uxExport.Name = "uxExport";
            this.uxExport.Size = new System.Drawing.Size(75, 23);
            this.uxExport.TabIndex = 8;
            this.uxExport.Text = "Export";
            this.uxExport.UseVisualStyleBackColor = true;
            this.uxExport.Click += new System.EventHandler(this.uxExport_Click);
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Location = new System.Drawing.Point(250, 212);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Size = new System.Drawing.Size(75, 23);
            this.uxCancel.TabIndex = 9;
            this.uxCancel.Text = "Cancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxQualityLabel
            // 
            this.uxQualityLabel.AutoSize = true;
            this.uxQualityLabel.Location = new System.Drawing.Point(27, 109);
            this.uxQualityLabel.Name = "uxQualityLabel";
            this.uxQualityLabel.Size = new System.Drawing.Size(42, 13);
            this.uxQualityLabel.TabIndex = 10;
            this.uxQualityLabel.Text = "Quality:";
            this.uxQualityLabel.Visible = false;
            // 
            // uxQuality
            // 
            this.uxQuality.Location = new System.Drawing.Point(120, 104);
            this.uxQuality.Name = "uxQuality";
            this.uxQuality.Size = new System.Drawing.Size(80, 20);
            this.uxQuality.TabIndex = 11;
            this.uxQuality.Text = "100";
            this.uxQuality.Visible = false;
            this.uxQuality.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.uxQuality_KeyPress);
            // 
            // uxDrawGrid
            // 
            this.uxDrawGrid.AutoSize = true;
            this.uxDrawGrid.Checked = true;
            this.uxDrawGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxDrawGrid.Location = new System.Drawing.Point(304, 29);
            this.uxDrawGrid.Name = "uxDrawGrid";
            this.uxDrawGrid.Size = new System.Drawing.Size(99, 17);
            this.uxDrawGrid.TabIndex = 13;
            this.uxDrawGrid.Text = "Incude Margins";
            this.uxDrawGrid.UseVisualStyleBackColor = true;
            this.uxDrawGrid.Visible = false;
            // 
            // uxZoomTextures
            // 
            this.uxZoomTextures.AutoSize = true;
            this.uxZoomTextures.Location = new System.Drawing.Point(304, 79);
            this.uxZoomTextures.Name = "uxZoomTextures";
            this.uxZoomTextures.Size = new System.Drawing.Size(97, 17);
            this.uxZoomTextures.TabIndex = 14;
            this.uxZoomTextures.Text = "Zoom Textures";
            this.uxZoomTextures.UseVisualStyleBackColor = true;
            // 
            // uxMailMerge
            // 
            this.uxMailMerge.AutoSize = true;
            this.uxMailMerge.Location = new System.Drawing.Point(304, 109);
            this.uxMailMerge.Name = "uxMailMerge";
            this.uxMailMerge.Size = new System.Drawing.Size(78, 17);
            this.uxMailMerge.TabIndex = 15;
            this.uxMailMerge.Text = "Mail Merge";
            this.uxMailMerge.UseVisualStyleBackColor = true;
            this.uxMailMerge.Visible = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(27, 147);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "View Port:";
            // 
            // uxViewPort
            // 
            this.uxViewPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxViewPort.FormattingEnabled = true;
            this.uxViewPort.Location = new System.Drawing.Point(120, 144);
            this.uxViewPort.Name = "uxViewPort";
            this.uxViewPort.Size = new System.Drawing.Size(293, 21);
            this.uxViewPort.TabIndex = 17;
            // 
            // ExportForm
            // 
            this.AcceptButton = this.uxExport;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new System.Drawing.Size(524, 247);
            this.Controls.Add(this.uxViewPort);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxMailMerge);
            this.Controls.Add(this.uxZoomTextures);
            this.Controls.Add(this.uxDrawGrid);
            this.Controls.Add(this.uxQuality);
            this.Controls.Add(this.uxQualityLabel);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxExport);
            this.Controls.Add(this.uxZoomLabel);
            this.Controls.Add(this.uxZoom);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxBrowse);
            this.Controls.Add(this.uxFileName);
            this.Controls.Add(this.uxImageFormat);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ExportForm";
            this.Load += new System.EventHandler(this.ExportForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox uxImageFormat;
        private System.Windows.Forms.TextBox uxFileName;
        private System.Windows.Forms.Button uxBrowse;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox uxZoom;
        private System.Windows.Forms.Label uxZoomLabel;
        private System.Windows.Forms.Button uxExport;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Label uxQualityLabel;
        private System.Windows.Forms.TextBox uxQuality;
        private System.Windows.Forms.CheckBox uxDrawGrid;
        private System.Windows.Forms.CheckBox uxZoomTextures;
        private System.Windows.Forms.CheckBox uxMailMerge;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox uxViewPort;
    }
}
