// Stand-in for the host's Analog.Logging: SigmaMessageBox, the host's message box. With
// SuppressDialogs set (or no display) it prints the message and answers the default button.
using System;
using System.Windows.Forms;

namespace Analog.Logging
{
    public static class SigmaMessageBox
    {
        /// <summary>When true, messages are printed instead of shown and the first button is the answer.</summary>
        public static bool SuppressDialogs;

        public static DialogResult Show(string text) => Show(text, "", MessageBoxButtons.OK, MessageBoxIcon.None);

        public static DialogResult Show(string text, string caption) => Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => Show(text, caption, buttons, MessageBoxIcon.None);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (SuppressDialogs)
            {
                Console.WriteLine("[" + caption + "] " + text);
                switch (buttons)
                {
                    case MessageBoxButtons.YesNo:
                    case MessageBoxButtons.YesNoCancel:
                        return DialogResult.Yes;
                    case MessageBoxButtons.AbortRetryIgnore:
                        return DialogResult.Abort;
                    case MessageBoxButtons.RetryCancel:
                        return DialogResult.Retry;
                    default:
                        return DialogResult.OK;
                }
            }
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return SuppressDialogs ? Show(text, caption, buttons, icon) : MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
