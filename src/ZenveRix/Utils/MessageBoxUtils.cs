/*
 * Shows Windows Forms message boxes captioned with the application name. One overload puts an
 * error code before the text, one shows the text alone, and one also takes the buttons. Each
 * returns the button the user pressed.
 */
using System;
using System.Windows.Forms;

namespace ZenveRix.Utils
{
    class MessageBoxUtils
    {
        public static DialogResult ShowMessageBox(string text, string errorCode)
        {
            string caption = StringConstants.APPLICATION_NAME;
            // Example: code "E103" with text "Access denied" shows "E103. Access denied".
            string message = String.Format("{0}. {1}", errorCode, text);
            DialogResult result = MessageBox.Show(message, caption);
            return result;
        }

        public static DialogResult ShowMessageBox(string text)
        {
            string caption = StringConstants.APPLICATION_NAME;
            DialogResult result = MessageBox.Show(text, caption);
            return result;
        }

        public static DialogResult ShowMessageBox(string text, MessageBoxButtons buttons)
        {
            string caption = StringConstants.APPLICATION_NAME;
            DialogResult result = MessageBox.Show(text, caption, buttons);
            return result;
        }
    }
}
