/*
 * Runs the game and, if any exception escapes it, builds a text crash report, tells the user where
 * it will go and saves it under the per-user application data folder. The using block disposes the
 * game while the exception propagates, before the catch runs.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PewPew
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                using (PewPewGame game = new PewPewGame())
                {
                    game.Run();
                }
            }
            catch (Exception exception)
            {
                // The Create option makes the application data folder itself if it is absent; the
                // PewPew subfolder is made separately below.
                string directory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
                directory = Path.Combine(directory, "PewPew");
                const string filename = "PewPew.txt";
                // Sections are split by dashed lines; a null inner exception leaves its section
                // empty.
                string errorlog =
                    string.Concat(exception.Source,
                                  Environment.NewLine,
                                  "-----------------------",
                                  Environment.NewLine,
                                  exception.Message,
                                  Environment.NewLine,
                                  "-----------------------",
                                  Environment.NewLine,
                                  exception.StackTrace,
                                  Environment.NewLine,
                                  "-----------------------",
                                  Environment.NewLine,
                                  exception.TargetSite,
                                  Environment.NewLine,
                                  "-----------------------",
                                  Environment.NewLine,
                                  exception.InnerException,
                                  Environment.NewLine,
                                  "-----------------------",
                                  Environment.NewLine,
                                  exception.Data);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // Only the time of day is used, so a crash at 14:05:09 writes "140509-PewPew.txt"
                // and overwrites any log from the same second on another day.
                string path = Path.Combine(directory, DateTime.Now.ToString("HHmmss-") + filename);

                // The message box blocks, so the log is written only after the user closes it.
                MessageBox.Show("Catastrophic failure!" + Environment.NewLine +
                                exception.Message + Environment.NewLine + "Attempting to save error log to: " + path);
                File.WriteAllText(path, errorlog);
                
            }
        }
    }
}
