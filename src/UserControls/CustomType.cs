/*
 * Input categories: letters, numbers, any characters, email, birthdate.
 */
using System.Windows.Forms;

namespace SolroRix.UserControls
{
    public enum CustomType
    {
        OnlyLetters,
        OnlyNumbers,
        allchars,
        Email,
        Birthdate
    }
}
