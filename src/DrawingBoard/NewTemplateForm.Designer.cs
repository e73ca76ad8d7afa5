namespace DrawingBoard
{
    partial class NewTemplateForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.uxTemplates = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.uxName = new System.Windows.Forms.TextBox();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOKButton = new System.Windows.Forms.Button();
            this.uxWarning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Copy from";
            this.label1.Visible = false;
            // 
            // uxTemplates
            // 
            this.uxTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTemplates.FormattingEnabled = true;
            this.uxTemplates.Location = new System.Drawing.Point(98, 31);
            this.uxTemplates.Name = "uxTemplates";
            this.uxTemplates.Size = new System.Drawing.Size(242, 21);
            this.uxTemplates.TabIndex = 3;
            this.uxTemplates.UseWaitCursor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Name";
            // 
            // uxName
            // 
            this.uxName.Location = new System.Drawing.Point(98, 5);
            this.uxName.Name = "uxName";
            this.uxName.Size = new System.Drawing.Size(242, 20);
            this.uxName.TabIndex = 1;
            // 
            // uxCancel
            // 
            this.uxCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Location = new System.Drawing.Point(265, 90);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Size = new System.Drawing.Size(75, 23);
            this.uxCancel.TabIndex = 6;
            this.uxCancel.Text = "Cancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOKButton
            // 
            this.uxOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOKButton.Location = new System.Drawing.Point(184, 90);
            this.uxOKButton.Name = "uxOKButton";
            this.uxOKButton.Size = new System.Drawing.Size(75, 23);
            this.uxOKButton.TabIndex = 5;
            this.uxOKButton.Text = "OK";
            this.uxOKButton.UseVisualStyleBackColor = true;
            // 
            // uxWarning
            // 
            this.uxWarning.AutoSize = true;
            this.uxWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxWarning.ForeColor = System.Drawing.Color.Firebrick;
            this.uxWarning.Location = new System.Drawing.Point(68, 66);
            this.uxWarning.Name = "uxWarning";
            this.uxWarning.Size = new System.Drawing.Size(224, 16);
            this.uxWarning.TabIndex = 4;
            this.uxWarning.Text = "Template name must be unique";
            this.uxWarning.Visible = false;
            // 
            // NewTemplateForm
            // 
            this.AcceptButton = this.uxOKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new System.Drawing.Size(374, 125);
            this.Controls.Add(this.uxWarning);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOKButton);
            this.Controls.Add(this.uxName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxTemplates);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "NewTemplateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Template";
            this.Load += new System.EventHandler(this.NewTemplateForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewTemplateForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox uxTemplates;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox uxName;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOKButton;
        private System.Windows.Forms.Label uxWarning;
    }
}
