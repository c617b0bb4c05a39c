/*
 * Sets a text box's text area to its client area shrunk by four margins, and sends that rectangle
 * to the native control through user32.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SolroRix.Class
{
    /// <summary>
    /// Sets the formatting rectangle of a text box, so its text keeps a margin inside the box.
    /// </summary>
    public static class RichTextBoxExtensions
    {
        private const int EM_SETRECT = 0xB3;

        /// <summary>
        /// Sequential layout keeps the field order the native rectangle expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref RECT lParam);

        public static void SetInnerMargins(this TextBoxBase textBox, int left, int top, int right, int bottom)
        {
            RECT rect = new RECT
            {
                Left = left,
                Top = top,
                Right = textBox.ClientSize.Width - right,
                Bottom = textBox.ClientSize.Height - bottom
            };
            SendMessage(textBox.Handle, EM_SETRECT, IntPtr.Zero, ref rect);
        }
    }
}
