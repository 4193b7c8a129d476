// Stand-in for Xamarin.Essentials: the app's data folder, on this machine.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        static string appDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MyMaths");

        // Made if missing; a test may point it elsewhere.
        public static string AppDataDirectory
        {
            get => Directory.CreateDirectory(appDataDirectory).FullName;
            set => appDataDirectory = value;
        }
    }
}
