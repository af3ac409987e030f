// Stand-in for the outside update component KnightsWarriorAutoupdater, which can't be had here.
// Update() downloads the package that LAUS.getDownloadURL names into Globals.AppdataPath and
// extracts it into Globals.installPath, moving aside each file it overwrites; RollBack() undoes that.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using LicenseAndUpdateServices;
using Globals = AutoUpdater.Globals;

namespace KnightsWarriorAutoupdater
{
    public interface IAutoUpdater
    {
        void Update();
        void RollBack();
    }

    public class AutoUpdater : IAutoUpdater
    {
        private readonly List<string> writtenFiles = new List<string>();
        private readonly List<string> createdFolders = new List<string>();
        private readonly Dictionary<string, string> movedAside = new Dictionary<string, string>();

        public void Update()
        {
            string url = new LAUS("AtmoX", "laus.vendor.example").getDownloadURL();
            if (url == "")
                throw new WebException("The update service named no package.");
            string package = Path.Combine(Globals.AppdataPath, "update.zip");
            string backup = Path.Combine(Globals.AppdataPath, "backup");
            if (Directory.Exists(backup))
                Directory.Delete(backup, true);
            Directory.CreateDirectory(backup);
            using (WebClient client = new WebClient())
                client.DownloadFile(url, package);
            using (ZipArchive archive = ZipFile.OpenRead(package))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(Globals.installPath, entry.FullName);
                    CreateFolder(Path.GetDirectoryName(target));
                    if (entry.Name == "")
                        continue;
                    if (File.Exists(target))
                    {
                        string aside = Path.Combine(backup, movedAside.Count.ToString());
                        File.Move(target, aside);
                        movedAside[target] = aside;
                    }
                    writtenFiles.Add(target);
                    entry.ExtractToFile(target);
                }
            }
        }

        private void CreateFolder(string path)
        {
            if (Directory.Exists(path))
                return;
            CreateFolder(Path.GetDirectoryName(path));
            Directory.CreateDirectory(path);
            createdFolders.Add(path);
        }

        public void RollBack()
        {
            foreach (string file in writtenFiles.Where(File.Exists))
                File.Delete(file);
            foreach (KeyValuePair<string, string> moved in movedAside)
                File.Move(moved.Value, moved.Key);
            for (int i = createdFolders.Count - 1; i >= 0; i--)
                Directory.Delete(createdFolders[i]);
        }
    }
}
