using SolroRix;
using SolroRix.UserControls;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class NewTextBoxTests
    {
        /// <summary>Raises a control's event the way Windows Forms does, through its protected On... method.</summary>
        internal static void Raise(Control control, string onEvent, EventArgs e)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        internal static void TypeAndLeave(NewTextBox field, string text)
        {
            Control box = field.Controls["rTxtDefault"];
            box.Text = text;
            Raise(box, "OnLeave", EventArgs.Empty);
        }

        [Theory]
        [InlineData(CustomType.OnlyLetters, "Ana", "Ana1", "Invalid name")]
        [InlineData(CustomType.OnlyNumbers, "612", "61 2", "Invalid number")]
        [InlineData(CustomType.Email, "ana@example.com", "ana@example", "Invalid email")]
        [InlineData(CustomType.Birthdate, "31/12/2022", "31/13/2022", "Invalid birthdate. i.e: 31/12/2022")]
        public void Leave_ValidatesByType(CustomType type, string valid, string invalid, string error)
        {
            NewTextBox field = new NewTextBox();
            field.SetData("Field", false, type);

            TypeAndLeave(field, invalid);
            Assert.False(field.isValid);
            Assert.Equal(error, field.Controls["lblError"].Text);

            TypeAndLeave(field, valid);
            Assert.True(field.isValid);

            TypeAndLeave(field, "");
            Assert.False(field.isValid);
            Assert.Equal("Field", field.Text());
        }

        [Fact]
        public void PhoneField_TakesDigitsOnly()
        {
            NewTextBox phone = new NewTextBox(), name = new NewTextBox();
            phone.SetData("Teléfono", false, CustomType.OnlyNumbers);
            name.SetData("Name", false, CustomType.OnlyLetters);

            Func<NewTextBox, char, bool> refused = (field, key) =>
            {
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                Raise(field.Controls["rTxtDefault"], "OnKeyPress", e);
                return e.Handled;
            };
            Assert.True(refused(phone, 'a'));
            Assert.False(refused(phone, '7'));
            Assert.False(refused(phone, '\b'));
            Assert.False(refused(name, 'a'));
        }

        [Fact]
        public void RequiredField_GetsAStar()
        {
            NewTextBox required = new NewTextBox(), optional = new NewTextBox();
            required.SetData("Email", true, CustomType.Email);
            optional.SetData("Name", false, CustomType.OnlyLetters);

            Assert.Equal("Email *", required.BASIC_TEXT);
            Assert.Equal("Email *", required.Text());
            Assert.Equal("Email", required.PlaceHolderText());
            Assert.Equal("Name", optional.Text());
        }

        [Fact]
        public async Task InstallForm_RefusesAFilledInvalidField()
        {
            // Without a message loop here, the install's steps resume on xunit's context.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            using (InstallForm form = new InstallForm())
            {
                Assert.Equal(5, Array.FindAll(new[] { "txtEmail", "txtName", "txtPhone", "txtBirthdate", "txtPostcode" },
                    name => form.Controls[name] is NewTextBox).Length);
                NewTextBox birthdate = (NewTextBox)form.Controls["txtBirthdate"];
                TypeAndLeave(birthdate, "1990");

                await form.Install();

                Assert.Equal("", form.Controls["lblStatus"].Text);
                Assert.True(form.Controls["btnInstall"].Enabled);
            }
        }
    }
}
