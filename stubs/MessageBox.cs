// Stand-in for the one Windows Forms call the game makes (MessageBox.Show in Program.cs), since
// Windows Forms is not part of .NET on Linux. It writes the text to standard error and returns
// at once instead of showing a blocking dialog.
using System;

namespace System.Windows.Forms
{
    public static class MessageBox
    {
        public static void Show(string text)
        {
            Console.Error.WriteLine(text);
        }
    }
}
