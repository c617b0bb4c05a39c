using SolroRix.Class;
using SolroRix.UserControls;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SolroRix
{
    public partial class InstallForm : Form
    {
        private bool installComplete;

        public InstallForm()
        {
            InitializeComponent();
            txtEmail.SetData("Email", true, CustomType.Email);
            txtName.SetData("Name", false, CustomType.OnlyLetters);
            txtPhone.SetData("Teléfono", false, CustomType.OnlyNumbers);
            txtBirthdate.SetData("Birthdate", false, CustomType.Birthdate);
            txtPostcode.SetData("Postcode", false, CustomType.allchars);
        }

        private async void btnInstall_Click(object sender, EventArgs e)
        {
            await Install();
        }

        /// <summary>
        /// Refuses to start while a filled field is invalid; otherwise runs the install steps in order.
        /// </summary>
        internal async Task Install()
        {
            bool refused = false;
            foreach (NewTextBox field in new[] { txtEmail, txtName, txtPhone, txtBirthdate, txtPostcode })
            {
                if (field.Text() != field.BASIC_TEXT && !field.isValid)
                {
                    field.SetWarning();
                    refused = true;
                }
            }
            if (refused)
            {
                return;
            }

            btnInstall.Enabled = false;
            try
            {
                string dlPath = Path.GetTempPath();
                int cid = Properties.Settings.Default.ClientId;
                string mail = txtEmail.Text(), name = ValidText(txtName), phone = ValidText(txtPhone),
                    birthdate = ValidText(txtBirthdate), postcode = ValidText(txtPostcode);
                await Step("Checking .NET Framework...", () => CommonFunctions.checkNetFramework(dlPath));
                await Step("Removing older installs...", () => CommonFunctions.checkOlderP9());
                await Step("Installing the agent...", () => CommonFunctions.installP9(dlPath));
                await Step("Registering the device...", () => QueryApi.updateDevice(cid.ToString(), mail, name, phone, birthdate, postcode));
                await Step("Installing the certificate...", () => CertificateController.InstallCertAsync(cid));
                lblStatus.Text = "Creating the desktop shortcut...";
                CommonFunctions.CreateDesktopShortcut();
                installComplete = true;
                lblStatus.Text = "Install complete.";
            }
            catch (Exception ex)
            {
                logmanager.Log("Install failed - " + ex.Message, "ERROR");
                lblStatus.Text = "Install failed - " + ex.Message;
                btnInstall.Enabled = true;
            }
        }

        private async Task Step(string status, Func<Task> step)
        {
            lblStatus.Text = status;
            await Task.Run(step);
        }

        private static string ValidText(NewTextBox field)
        {
            return field.isValid ? field.Text() : "";
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (installComplete)
            {
                CommonFunctions.SelfMoveToTemp();
            }
        }
    }
}
