/*
 * Entry point that runs the installer window on an STA thread and shows any unhandled exception's
 * message and stack trace in a message box.
 */
using System;
using System.Windows.Forms;

namespace AutoUpdater
{
    public class Program
    {

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new FolderChooser());
            }
            catch (Exception e)
            {
                MessageBox.Show("Message:\n" + e.Message + "##############" + "\nStacktrace:\n" + e.StackTrace, "Bitte Screenshot für den Programmierer machen");
            }
            
        }
    }
}
