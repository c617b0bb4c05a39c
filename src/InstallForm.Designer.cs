namespace SolroRix
{
    partial class InstallForm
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
            this.txtEmail = new SolroRix.UserControls.NewTextBox();
            this.txtName = new SolroRix.UserControls.NewTextBox();
            this.txtPhone = new SolroRix.UserControls.NewTextBox();
            this.txtBirthdate = new SolroRix.UserControls.NewTextBox();
            this.txtPostcode = new SolroRix.UserControls.NewTextBox();
            this.btnInstall = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(20, 20);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(167, 59);
            this.txtEmail.TabIndex = 0;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(20, 82);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(167, 59);
            this.txtName.TabIndex = 1;
            // 
            // txtPhone
            // 
            this.txtPhone.Location = new System.Drawing.Point(20, 144);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new System.Drawing.Size(167, 59);
            this.txtPhone.TabIndex = 2;
            // 
            // txtBirthdate
            // 
            this.txtBirthdate.Location = new System.Drawing.Point(20, 206);
            this.txtBirthdate.Name = "txtBirthdate";
            this.txtBirthdate.Size = new System.Drawing.Size(167, 59);
            this.txtBirthdate.TabIndex = 3;
            // 
            // txtPostcode
            // 
            this.txtPostcode.Location = new System.Drawing.Point(20, 268);
            this.txtPostcode.Name = "txtPostcode";
            this.txtPostcode.Size = new System.Drawing.Size(167, 59);
            this.txtPostcode.TabIndex = 4;
            // 
            // btnInstall
            // 
            this.btnInstall.Location = new System.Drawing.Point(20, 335);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(167, 30);
            this.btnInstall.TabIndex = 5;
            this.btnInstall.Text = "Install";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(20, 375);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(260, 30);
            this.lblStatus.TabIndex = 6;
            this.lblStatus.Text = "";
            // 
            // InstallForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 420);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtPhone);
            this.Controls.Add(this.txtBirthdate);
            this.Controls.Add(this.txtPostcode);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.lblStatus);
            this.Icon = global::SolroRix.Properties.Resources.ValneLin_IntelliGuard_BlueIco;
            this.Name = "InstallForm";
            this.Text = "ValneLin IntelliGuard";
            this.ResumeLayout(false);
        }

        private SolroRix.UserControls.NewTextBox txtEmail;
        private SolroRix.UserControls.NewTextBox txtName;
        private SolroRix.UserControls.NewTextBox txtPhone;
        private SolroRix.UserControls.NewTextBox txtBirthdate;
        private SolroRix.UserControls.NewTextBox txtPostcode;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Label lblStatus;
    }
}
