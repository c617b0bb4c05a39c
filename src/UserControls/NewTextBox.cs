/*
 * A labelled input box for forms. The inner rich text box shows placeholder text while empty, and
 * a small label above shows the same text once the user enters the field. On leaving, the text is
 * checked against the rule chosen by Type. The result appears as a tick or error picture with a
 * message and is stored in isValid for the form to read.
 */
using SolroRix.Class;
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SolroRix.UserControls
{
    public partial class NewTextBox : UserControl
    {
        public bool isreq;
        public CustomType Type { get; set; }
        public bool isValid;
        /// <summary>
        /// The placeholder as shown, with " *" appended for required fields; placeholder keeps the
        /// text without the suffix.
        /// </summary>
        public string BASIC_TEXT = "";

        public string placeholder = "";

        public NewTextBox()
        {

            InitializeComponent();
            this.rTxtDefault.Enter += new System.EventHandler(this.OnEnterrTxtDefault);
            this.rTxtDefault.Leave += new System.EventHandler(this.OnLeaverTxtDefault);
            this.rTxtDefault.KeyPress += new KeyPressEventHandler(rTxtDefaultKeyPress);
        }

        private void OnEnterrTxtDefault(object sender, EventArgs e)
        {
            if (!lblDefault.Visible)
            {
                lblDefault.Visible = true;
            }
            

            // Any text containing the placeholder is cleared on entry. Every string contains the
            // empty string, so while BASIC_TEXT is still empty any text is cleared.
            if (this.rTxtDefault.Text.Contains(BASIC_TEXT))
            {
                this.rTxtDefault.Text = "";
            }
            this.picTick.Visible = false;
        }

        private void OnLeaverTxtDefault(object sender, EventArgs e)
        {
            if (this.rTxtDefault.Text == "")
            {
                if (lblDefault.Visible)
                {
                    lblDefault.Visible = false;
                }
                
                this.rTxtDefault.Text = this.BASIC_TEXT;
                if (this.isreq)
                {
                    // Selects from the last character, the asterisk of the " *" suffix. For "Email
                    // *" (7 characters) the selection starts at index 6, and that character is
                    // then drawn bold red.
                    this.rTxtDefault.Select(this.rTxtDefault.Text.Length - 1, this.rTxtDefault.Text.Length);
                    this.rTxtDefault.SelectionFont = new Font(this.rTxtDefault.Font, FontStyle.Bold);
                    this.rTxtDefault.SelectionColor = Color.Red;
                }
                this.picTick.Visible = false;
                this.lblError.Visible = false;
                // An empty field is never valid, whatever its Type.
                this.isValid = false;
                

            }
            else
            {
                if (IsValidated())
                {
                    this.picTick.Visible = true;
                    this.picTick.Image = Properties.Resources.TICK;
                    this.isValid = true;
                    this.lblError.Visible = false;
                    
                    
                }
                else
                {
                    this.picTick.Visible = true;
                    this.picTick.Image = Properties.Resources.error;
                    this.isValid = false;
                    this.lblError.Visible = true;
                    // Types without their own message fall to "Cannot be empty". allchars always
                    // passes IsValidated, so it never reaches this switch.
                    switch (this.Type)
                    {
                        case CustomType.OnlyLetters:
                            this.lblError.Text = "Invalid name";
                            break;
                        case CustomType.OnlyNumbers:
                            this.lblError.Text = "Invalid number";
                            break;
                        case CustomType.Email:
                            this.lblError.Text = "Invalid email";
                            break;
                        case CustomType.Birthdate:
                            this.lblError.Text = "Invalid birthdate. i.e: 31/12/2022";
                            break;
                        default:
                            this.lblError.Text = "Cannot be empty";
                            break;
                    }
                }
            }
        }

        public void SetData(string text, bool req, CustomType type)
        {

            try
            {
                this.placeholder = text;
                // The asterisk goes into the shown text and BASIC_TEXT but not into placeholder,
                // which PlaceHolderText returns.
                if (req)
                {
                    text = text + " *";
                }
                this.rTxtDefault.Text = text;
                this.lblDefault.Text = text;
                isreq = req;
                this.BASIC_TEXT = text;
                this.Type = type;
            }
            catch
            {

            }
        }

        private void rTxtDefaultKeyPress(object sender, KeyPressEventArgs e)
        {
            
            // Keys are filtered only in boxes whose placeholder contains the phone label. There,
            // only digits 0-9 and control keys such as Backspace get through.
            if (this.BASIC_TEXT.Contains("Teléfono"))
            {
                if (char.IsControl(e.KeyChar) || (e.KeyChar >= '0' && e.KeyChar <= '9')) //\d
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }

            }
        }

        private static Regex email_validation()
        {
            // Case-insensitive. The part before @ is either a quoted string or allowed characters
            // with no leading, trailing or doubled dot: a.b passes, a..b fails. The domain must
            // start and end with a letter or digit and contain a dot before a letters-only ending.
            return new Regex(@"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
                + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
                + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$",RegexOptions.IgnoreCase);
        }

        public void SetWarning()
        {
            // Only swaps the picture; isValid and the error label keep their state.
            this.picTick.Visible = true;
            this.picTick.Image = Properties.Resources.warning;
        }

        public string Text() {
            return rTxtDefault.Text;
        }
        public string PlaceHolderText()
        {
            return placeholder;
        }
        private void NewTextBox_Load(object sender, EventArgs e)
        {
            this.lblError.Visible = false;
            this.rTxtDefault.Multiline = false;
            this.rTxtDefault.Text = this.BASIC_TEXT;
            lblDefault.Visible = false;
            this.rTxtDefault.Width = this.Width - 5;
            this.picTick.Visible = false;
            rTxtDefault.SetInnerMargins(6, 8, 7, 2);
            
        }
        /// <summary>
        /// OnlyLetters accepts ASCII letters only, so an accented name fails. Birthdate needs
        /// exactly dd/MM/yyyy, so a day or month written without its leading zero fails. Any Type
        /// not listed returns false.
        /// </summary>
        public bool IsValidated()
        {
            switch (this.Type)
            {
                case CustomType.OnlyLetters:
                    return Regex.IsMatch(rTxtDefault.Text, @"^[a-zA-Z]+$");
                case CustomType.OnlyNumbers:
                    return Regex.IsMatch(rTxtDefault.Text, @"^[0-9]+$");
                case CustomType.Email:
                    Regex regex = email_validation();
                    return regex.IsMatch(rTxtDefault.Text);
                    
                case CustomType.Birthdate:
                    
                    DateTime trash;
                    string format = "dd/MM/yyyy";
                    return DateTime.TryParseExact(rTxtDefault.Text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out trash);

                

                case CustomType.allchars:
                    return true;
                default:
                    return false;
            }
            
        }
    }

}
