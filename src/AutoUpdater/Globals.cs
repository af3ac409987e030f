/*
 * Holds process-wide static paths: the chosen install folder and a version-independent local
 * app-data folder.
 */
using System;

namespace AutoUpdater
{
    class Globals
    {
        public static string installPath;
        public static string AppdataPath = System.Windows.Forms.Application.LocalUserAppDataPath.Replace("\\"+System.Windows.Forms.Application.ProductVersion,"");
    }
}
