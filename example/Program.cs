/*
 * Command-line sample that takes one XML path. If no file exists there, it builds a configuration
 * from fixed sample values and saves it. It then loads the file with a second accessor, prints
 * each interface property, and exports an INI copy beside it. Save, Load and ExportIniFile report
 * their outcome as a bool plus an out message.
 */
using System;
using System.IO;
using System.Reflection;

namespace torneTec.SessionManagerGUI.LicBConfigManager.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Anything other than exactly one argument prints usage and ends without touching the
            // disk.
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: dotnet run --project example -- <file.xml>");
                return;
            }

            string path = args[0];
            string message;
            if (!File.Exists(path))
            {
                // Assemble runs before any property is set, the same order the tests use when they
                // create a file.
                ILicBConfigurationAccessor writer = new LicBConfigurationAccessor(path);
                writer.Assemble();
                writer.ServerAddress = "licenses.example.com";
                writer.ServerPort = "27000";
                writer.Mail = "admin@example.com";
                writer.Password = "secret";
                writer.WarningPeriod = "7";
                writer.DisplayColorAlpha = "255";
                writer.DisplayColorRed = "0";
                writer.DisplayColorGreen = "128";
                writer.DisplayColorBlue = "0";
                writer.ExpiredColorAlpha = "255";
                writer.ExpiredColorRed = "255";
                writer.ExpiredColorGreen = "0";
                writer.ExpiredColorBlue = "0";
                writer.ModifiedColorAlpha = "255";
                writer.ModifiedColorRed = "0";
                writer.ModifiedColorGreen = "0";
                writer.ModifiedColorBlue = "255";
                writer.WarningColorAlpha = "255";
                writer.WarningColorRed = "255";
                writer.WarningColorGreen = "165";
                writer.WarningColorBlue = "0";
                writer.WarningDisabled = false;
                writer.NotificationText = "Your borrowed license expires soon.";
                // A failed save is only reported, and execution still reaches the load below,
                // which then fails in turn if no file was written.
                Console.WriteLine(writer.Save(out message) ? "Created " + path : "Save failed: " + message);
            }

            // A fresh accessor is used so the printed values come only from what is on disk.
            ILicBConfigurationAccessor reader = new LicBConfigurationAccessor(path);
            if (!reader.Load(out message))
            {
                Console.WriteLine("Load failed: " + message);
                return;
            }

            // Reflection over the interface prints every setting by name, with WarningDisabled
            // shown as True or False.
            foreach (PropertyInfo property in typeof(ILicBConfigurationAccessor).GetProperties())
            {
                Console.WriteLine(property.Name + " = " + property.GetValue(reader));
            }

            // ChangeExtension turns settings.xml into settings.ini in the same folder, and the
            // export refuses any other extension.
            string iniPath = Path.ChangeExtension(path, ".ini");
            Console.WriteLine(reader.ExportIniFile(iniPath, out message) ? "Exported " + iniPath : "Export failed: " + message);
        }
    }
}
