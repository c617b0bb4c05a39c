namespace SolroRix.UserControls
{
    partial class NewTextBox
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
            this.lblDefault = new System.Windows.Forms.Label();
            this.rTxtDefault = new System.Windows.Forms.RichTextBox();
            this.picTick = new System.Windows.Forms.PictureBox();
            this.lblError = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picTick)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDefault
            // 
            this.lblDefault.AutoSize = true;
            this.lblDefault.BackColor = System.Drawing.Color.Transparent;
            this.lblDefault.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblDefault.Location = new System.Drawing.Point(35, 0);
            this.lblDefault.Name = "lblDefault";
            this.lblDefault.Size = new System.Drawing.Size(51, 13);
            this.lblDefault.TabIndex = 17;
            this.lblDefault.Text = "lblDefault";
            // 
            // rTxtDefault
            // 
            this.rTxtDefault.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rTxtDefault.Location = new System.Drawing.Point(28, 7);
            this.rTxtDefault.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.rTxtDefault.Name = "rTxtDefault";
            this.rTxtDefault.Size = new System.Drawing.Size(138, 33);
            this.rTxtDefault.TabIndex = 16;
            this.rTxtDefault.Text = "";
            // 
            // picTick
            // 
            this.picTick.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picTick.Image = global::SolroRix.Properties.Resources.TICK;
            this.picTick.Location = new System.Drawing.Point(2, 12);
            this.picTick.Name = "picTick";
            this.picTick.Size = new System.Drawing.Size(26, 23);
            this.picTick.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picTick.TabIndex = 18;
            this.picTick.TabStop = false;
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.BackColor = System.Drawing.Color.Transparent;
            this.lblError.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblError.Location = new System.Drawing.Point(31, 40);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(35, 13);
            this.lblError.TabIndex = 19;
            this.lblError.Text = "label1";
            // 
            // NewTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.picTick);
            this.Controls.Add(this.lblDefault);
            this.Controls.Add(this.rTxtDefault);
            this.Name = "NewTextBox";
            this.Size = new System.Drawing.Size(167, 59);
            this.Load += new System.EventHandler(this.NewTextBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTick)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox picTick;
        private System.Windows.Forms.Label lblDefault;
        private System.Windows.Forms.RichTextBox rTxtDefault;
        private System.Windows.Forms.Label lblError;
    }
}
