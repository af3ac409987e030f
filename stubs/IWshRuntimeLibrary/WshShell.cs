// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which has no COM here.
// CreateShortcut returns a shortcut whose Save() writes a plain text file at its path
// holding the values FolderChooser sets.
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public class WshShortcut
    {
        private readonly string fullName;

        public WshShortcut(string pathLink)
        {
            fullName = pathLink;
        }

        public string Description { get; set; }
        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullName));
            File.WriteAllLines(fullName, new[] { "[Shortcut]", "Description=" + Description, "TargetPath=" + TargetPath, "WorkingDirectory=" + WorkingDirectory });
        }
    }
}
