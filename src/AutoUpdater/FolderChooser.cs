/*
 * Drives the installer: the user picks a target folder (default Program Files\auric\AtmoX 2.0) and
 * starts the install. The install stores the path in Globals.installPath, runs the auto-updater,
 * and rolls back if any exception occurs. On success it tries to create a desktop shortcut, then
 * checks the registry for a serial that passes the format check and the online license check. If
 * none passes, the registration form opens modally; otherwise a completion message appears, and in
 * both cases the application exits afterwards.
 */
using KnightsWarriorAutoupdater;
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace AutoUpdater
{
    public partial class FolderChooser : Form
    {
        
        public FolderChooser()
        {
            InitializeComponent();
            txt_path.Text = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\auric\AtmoX 2.0";
        }

        private void btn_chooseFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                txt_path.Text = dialog.SelectedPath;
            }
        }

        private void btn_install_Click(object sender, EventArgs e)
        {
            // Set before the update starts; the shortcut target and working directory below are
            // also built from it.
            Globals.installPath = txt_path.Text;
            Boolean hadProblem = false;
            IAutoUpdater autoupdater = new KnightsWarriorAutoupdater.AutoUpdater();
            // Every exception type gets the same handling, and the final catch of Exception covers
            // anything not listed before it.
            try
            {
                autoupdater.Update();
            }
            catch (WebException)
            {
                MessageBox.Show("nein");
                hadProblem = true;
            }
            catch (XmlException)
            {
                hadProblem = true;
                MessageBox.Show("nein");
            }
            catch (NotSupportedException)
            {
                hadProblem = true;
                MessageBox.Show("nein");
            }
            catch (ArgumentException)
            {
                hadProblem = true;
                MessageBox.Show("nein");
            }
            catch (Exception)
            {
                hadProblem = true;
                MessageBox.Show("nein");
            }
            finally
            {
                // Rollback runs only when one of the catches set the flag; if the rollback itself
                // fails, the user is warned and the exception is not rethrown.
                if (hadProblem)
                {
                    try
                    {
                        autoupdater.RollBack();

                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Die Installation konnte nicht rückgängig gemacht werden, der Zielordner ist eventuell unvollständig.");
                    }
                }
            }
            // After a failure the window stays open, so the user can change the folder and press
            // Install again.
            if (hadProblem)
                return;

            // Any failure while creating the shortcut is swallowed, so the install carries on
            // without a desktop link.
            try //Verknüpfung anlegen
            {
                //Verknüpfung auf dem Desktop anlegen
                string shortcutLocation = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "AtmoX2" + ".lnk");

                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                // WshShell is a COM object, so the shortcut is handled through dynamic and its
                // properties are bound at run time.
                dynamic shortcut = shell.CreateShortcut(shortcutLocation);

                shortcut.Description = "AtmoX 2.0";
                shortcut.TargetPath = Globals.installPath + @"\atmox2.exe";
                shortcut.WorkingDirectory = Globals.installPath;
                shortcut.Save();
            }
            catch (Exception)
            {
            }

            LicenseAndUpdateServices.LAUS laus = new LicenseAndUpdateServices.LAUS("AtmoX", "laus.vendor.example");
            bool showDialog = true;
            string serial = laus.readSerialFromReg();
            // The checks short-circuit: the local format check runs before the network call.
            // Because checkLicense returns false when offline, a machine without a connection is
            // shown the registration form.
            if (serial != null && laus.checkSerialFormat(serial) && laus.checkLicense(serial, laus.getWinID()))
                showDialog = false;
            if (showDialog)
            {
                AtmoX2.Produktregistration registration = new AtmoX2.Produktregistration();
                registration.ShowDialog();
            }
            else
                MessageBox.Show("Installation abgeschlossen, Sie können dieses Fenster nun schließen.");
            
            // ShowDialog is modal, so exit happens only after the registration form closes.
            Application.Exit();
        }

    }
}
