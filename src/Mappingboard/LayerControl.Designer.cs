namespace Mappingboard
{
    partial class LayerControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxImage = new System.Windows.Forms.PictureBox();
            this.uxName = new System.Windows.Forms.TextBox();
            this.uxIsVisible = new System.Windows.Forms.CheckBox();
            this.uxInMargins = new System.Windows.Forms.CheckBox();
            this.cmdUp = new System.Windows.Forms.Button();
            this.cmdDown = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxImage)).BeginInit();
            this.SuspendLayout();
            // 
            // uxImage
            // 
            this.uxImage.BackColor = System.Drawing.Color.White;
            this.uxImage.Location = new System.Drawing.Point(3, 3);
            this.uxImage.Name = "uxImage";
            this.uxImage.Size = new System.Drawing.Size(64, 64);
            this.uxImage.TabIndex = 0;
            this.uxImage.TabStop = false;
            this.uxImage.Click += new System.EventHandler(this.uxImage_Click);
            // 
            // uxName
            // 
            this.uxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxName.Location = new System.Drawing.Point(3, 73);
            this.uxName.Name = "uxName";
            this.uxName.Size = new System.Drawing.Size(165, 20);
            this.uxName.TabIndex = 1;
            this.uxName.TextChanged += new System.EventHandler(this.uxName_TextChanged);
            // 
            // uxIsVisible
            // 
            this.uxIsVisible.AutoSize = true;
            this.uxIsVisible.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.uxIsVisible.Location = new System.Drawing.Point(73, 3);
            this.uxIsVisible.Name = "uxIsVisible";
            this.uxIsVisible.Size = new System.Drawing.Size(53, 17);
            this.uxIsVisible.TabIndex = 2;
            this.uxIsVisible.Text = "Visible";
            this.uxIsVisible.UseVisualStyleBackColor = true;
            this.uxIsVisible.CheckedChanged += new System.EventHandler(this.uxIsVisible_CheckedChanged);
            // 
            // uxInMargins
            // 
            this.uxInMargins.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.uxInMargins.Location = new System.Drawing.Point(73, 26);
            this.uxInMargins.Name = "uxInMargins";
            this.uxInMargins.Size = new System.Drawing.Size(75, 20);
            this.uxInMargins.TabIndex = 3;
            this.uxInMargins.Text = "In Margins";
            this.uxInMargins.UseVisualStyleBackColor = true;
            this.uxInMargins.CheckedChanged += new System.EventHandler(this.uxInMargins_CheckedChanged);
            // 
            // cmdUp
            // 
            this.cmdUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdUp.Font = new System.Drawing.Font("Marlett", 12F);
            this.cmdUp.Location = new System.Drawing.Point(142, 21);
            this.cmdUp.Name = "cmdUp";
            this.cmdUp.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.cmdUp.Size = new System.Drawing.Size(26, 25);
            this.cmdUp.TabIndex = 4;
            this.cmdUp.Text = "5";
            this.cmdUp.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdUp.UseVisualStyleBackColor = true;
            this.cmdUp.Click += new System.EventHandler(this.cmdUp_Click);
            // 
            // cmdDown
            // 
            this.cmdDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdDown.Font = new System.Drawing.Font("Marlett", 12F);
            this.cmdDown.Location = new System.Drawing.Point(142, 46);
            this.cmdDown.Name = "cmdDown";
            this.cmdDown.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.cmdDown.Size = new System.Drawing.Size(26, 25);
            this.cmdDown.TabIndex = 5;
            this.cmdDown.Text = "6";
            this.cmdDown.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdDown.UseVisualStyleBackColor = true;
            this.cmdDown.Click += new System.EventHandler(this.cmdDown_Click);
            // 
            // cmdDelete
            // 
            this.cmdDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdDelete.Font = new System.Drawing.Font("Marlett", 8F);
            this.cmdDelete.Location = new System.Drawing.Point(148, 0);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.cmdDelete.Size = new System.Drawing.Size(20, 20);
            this.cmdDelete.TabIndex = 6;
            this.cmdDelete.Text = "r";
            this.cmdDelete.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdDelete.UseVisualStyleBackColor = true;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // LayerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmdDelete);
            this.Controls.Add(this.cmdDown);
            this.Controls.Add(this.cmdUp);
            this.Controls.Add(this.uxInMargins);
            this.Controls.Add(this.uxIsVisible);
            this.Controls.Add(this.uxName);
            this.Controls.Add(this.uxImage);
            this.Name = "LayerControl";
            this.Size = new System.Drawing.Size(171, 103);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LayerControl_MouseClick);
            ((System.ComponentModel.ISupportInitialize)(this.uxImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox uxImage;
        private System.Windows.Forms.TextBox uxName;
        private System.Windows.Forms.CheckBox uxIsVisible;
        private System.Windows.Forms.CheckBox uxInMargins;
        private System.Windows.Forms.Button cmdUp;
        private System.Windows.Forms.Button cmdDown;
        private System.Windows.Forms.Button cmdDelete;
    }
}
