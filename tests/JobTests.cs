using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using AtmoX2;
using AutoUpdater;
using LausServer;
using LicenseAndUpdateServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each job as the program joins it, against the licence and update server's stand-in,
    // which the code reaches through the proxy setting.
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh random folder
        /// under the temp path.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string target;
        private Server server;

        public JobTests()
        {
            target = Path.Combine(root, "ziel");
            Directory.CreateDirectory(Path.Combine(root, "packages", "AtmoX", "2.0.1", "daten"));
            File.WriteAllText(Path.Combine(root, "packages", "AtmoX", "2.0.1", "liesmich.txt"), "neu");
            File.WriteAllText(Path.Combine(root, "packages", "AtmoX", "2.0.1", "daten", "einstellungen.txt"), "neu");
            // Mono reads the desktop folder from XDG_DESKTOP_DIR; pointing it into root keeps the
            // shortcut that the install tests look for inside the tree.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(root, "Desktop"));
            StartServer();
        }

        private void StartServer()
        {
            // Port 0 lets the system pick a free port, which Server.Port reads back once the
            // listener is bound. The offline test calls this again after Stop, getting a new port
            // and a new proxy.
            server = new Server(Path.Combine(root, "packages"), 0);
            server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(root, true);
        }

        private System.Collections.Generic.List<string> Install()
        {
            // The click runs inside Shown, on the form's own thread. Dialogs it opens modally are
            // closed by Ui.Run's timer, whose ticks still arrive in their modal loops. If the
            // install leaves the form open, it is closed here so the loop ends and the noted
            // dialogs come back.
            return Ui.Run(() => new FolderChooser(), form =>
            {
                Ui.Field<TextBox>(form, "txt_path").Text = target;
                Ui.Field<Button>(form, "btn_install").PerformClick();
                if (!form.IsDisposed)
                    form.Close();
            });
        }

        [Fact]
        public void StartShowsDefaultTargetAndImages()
        {
            Ui.Run(() => new FolderChooser(), form =>
            {
                Assert.EndsWith(@"auric\AtmoX 2.0", Ui.Field<TextBox>(form, "txt_path").Text);
                Assert.NotNull(form.Icon);
                Assert.NotNull(Ui.Field<PictureBox>(form, "pictureBox1").Image);
                Assert.NotNull(Ui.Field<PictureBox>(form, "pictureBox2").BackgroundImage);
                form.Close();
            });
        }

        [Fact]
        public void InstallUnpacksNewestPackageWritesShortcutAndAsksForRegistration()
        {
            Assert.Equal(new[] { "Produktregistration" }, Install());

            Assert.Equal("neu", File.ReadAllText(Path.Combine(target, "liesmich.txt")));
            Assert.Equal("neu", File.ReadAllText(Path.Combine(target, "daten", "einstellungen.txt")));
            // The shortcut stub saves plain text lines, so TargetPath is matched as one of those
            // lines.
            Assert.Contains("TargetPath=" + target + @"\atmox2.exe", File.ReadAllLines(Path.Combine(root, "Desktop", "AtmoX2.lnk")));
        }

        [Fact]
        public void FailedInstallRollsTheTargetBack()
        {
            // A directory takes the place of liesmich.txt. Entries are sorted ordinally, so
            // daten/einstellungen.txt comes first: the AutoUpdater stub moves the "alt" file aside
            // and extracts over it, then fails to extract onto the directory. File.Exists is false
            // for a directory, so that path was never moved aside, and RollBack leaves it, deletes
            // the new einstellungen.txt and moves "alt" back.
            Directory.CreateDirectory(Path.Combine(target, "daten"));
            File.WriteAllText(Path.Combine(target, "daten", "einstellungen.txt"), "alt");
            Directory.CreateDirectory(Path.Combine(target, "liesmich.txt"));

            Assert.Equal(new[] { "nein" }, Install());

            Assert.False(File.Exists(Path.Combine(root, "Desktop", "AtmoX2.lnk")));
            Assert.Equal("alt", File.ReadAllText(Path.Combine(target, "daten", "einstellungen.txt")));
            // The target must hold exactly the two entries it started with, the directory
            // liesmich.txt included.
            Assert.Equal(new[] { "daten", "liesmich.txt" }, Directory.GetFileSystemEntries(target).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void InstallWithServerOfflineSaysNeinAndLeavesNoTarget()
        {
            // With the server down, getDownloadURL gives "" (see the offline test), and the
            // AutoUpdater stub throws on that before it creates any folder under installPath.
            server.Stop();

            Assert.Equal(new[] { "nein" }, Install());

            Assert.False(Directory.Exists(target));
        }

        [Fact]
        public void MalformedSerialIsWrongWithoutAskingTheServer()
        {
            server.Stop();
            LAUS laus = new LAUS("AtmoX", "laus.vendor.example");

            Assert.Equal("WRONG", laus.registerLicense("12345", laus.getWinID(), "Firma", "Max Muster"));
        }

        [Fact]
        public void RefusedTestPhaseSaysItIsOver()
        {
            var dialogs = Ui.Run(() => new Produktregistration(), form =>
            {
                Ui.Field<Button>(form, "btn_testversion").PerformClick();
                form.Close();
            });

            Assert.Single(dialogs);
            Assert.StartsWith("Die Testphase ist abgelaufen.", dialogs[0]);
            Assert.False(LAUS.IsOffline);
        }

        [Fact]
        public void RegistrationFollowsAdminRights()
        {
            using (Produktregistration form = new Produktregistration())
            {
                // Administrator is expected to mean the user named root, and the activation button
                // to be enabled only for that user.
                Assert.Equal(Environment.UserName == "root", LAUS.IsAdministrator());
                Assert.Equal(LAUS.IsAdministrator(), Ui.Field<Button>(form, "btn_aktivieren").Enabled);
                form.disableTestbtn();
                Assert.False(Ui.Field<Button>(form, "btn_testversion").Enabled);
            }
        }

        [Fact]
        public void UpdateServiceNamesNewestPackage()
        {
            LAUS laus = new LAUS("AtmoX", "laus.vendor.example");

            Assert.Equal("2.0.1", laus.getNewestVersion());
            Assert.Equal("http://laus.vendor.example/AtmoX/2.0.1.zip", laus.getDownloadURL());
        }

        [Fact]
        public void LicenceServerRefuses()
        {
            LAUS laus = new LAUS("AtmoX", "laus.vendor.example");
            string winID = laus.getWinID();

            Assert.False(laus.checkLicense("100000000322", winID));
            Assert.Equal(0, laus.checkTestphase(winID));
            Assert.Equal(0, laus.registerTestphase(winID));
            Assert.False(LAUS.IsOffline);
            Assert.Null(new LAUS("NoSuchProduct").readSerialFromReg());
        }

        [Fact]
        public void OfflineCallsAnswerFallbacksUntilTheServerAnswers()
        {
            LAUS laus = new LAUS("AtmoX", "laus.vendor.example");
            // The LAUS is made while the server runs, then the server is stopped, so each call
            // fails to connect and must return its fallback.
            server.Stop();

            Assert.Equal("", laus.getNewestVersion());
            Assert.Equal("", laus.getDownloadURL());
            Assert.False(laus.checkLicense("100000000322", "disk"));
            Assert.Equal(0, laus.checkTestphase("disk"));
            Assert.Equal(0, laus.registerTestphase("disk"));
            Assert.True(LAUS.IsOffline);

            // Restarting binds a new port and resets the proxy. The same LAUS must then reach the
            // server and clear the static IsOffline.
            StartServer();
            Assert.Equal("2.0.1", laus.getNewestVersion());
            Assert.False(LAUS.IsOffline);
        }

        [Theory]
        [InlineData("10000000032a")]   // not a number
        [InlineData("42167")]          // below twelve digits, though remainder and digit sum fit
        [InlineData("1000000023851")]  // above twelve digits, though remainder and digit sum fit
        [InlineData("100000000006")]   // remainder 1021, not 1337 mod 1361
        [InlineData("100000000322")]   // digit sum 8, not 7 mod 13
        public void SerialFormatRejects(string serial)
        {
            Assert.False(new LAUS().checkSerialFormat(serial));
        }
    }
}
