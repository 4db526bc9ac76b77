// Stand-in for the two Windows Forms members the error log calls; Windows Forms does not exist on
// Linux. The message box prints its caption and text to standard error instead of showing a window.
using System;

namespace System.Windows.Forms
{
    public enum MessageBoxButtons { OK }

    public enum MessageBoxIcon { Hand }

    public static class MessageBox
    {
        public static void Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.Error.WriteLine(caption + ": " + text);
        }
    }

    public static class Cursor
    {
        public static void Show()
        {
        }
    }
}
