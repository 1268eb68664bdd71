/*
 * xUnit tests that drive LicBConfigurationAccessor through its interface on real files. xUnit
 * creates a new instance for each test, so the constructor gives every test its own temporary
 * folder holding a copy of LicBConfig.xsd, and Dispose deletes that folder afterwards. One table
 * of expected values is written into an accessor and compared back through reflection. This lets
 * each test check every setting after saving, loading and INI or XML round trips, and confirm that
 * edited files are refused with exact messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace torneTec.SessionManagerGUI.LicBConfigManager.Tests
{
    public class LicBConfigurationAccessorTests : IDisposable
    {
        /// <summary>
        /// Keys must be the exact interface property names, because Fill and AssertValues look them
        /// up by reflection, and a wrong name yields a null PropertyInfo and a
        /// NullReferenceException. WarningDisabled is the only bool, and the password containing ä
        /// checks that non-ASCII text survives encryption.
        /// </summary>
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>
        {
            { "ServerAddress", "licences.example.test" },
            { "ServerPort", "27000" },
            { "Mail", "admin@example.test" },
            { "Password", "s3cret-Pässword" },
            { "WarningPeriod", "7" },
            { "DisplayColorAlpha", "255" },
            { "DisplayColorRed", "12" },
            { "DisplayColorGreen", "34" },
            { "DisplayColorBlue", "56" },
            { "ExpiredColorAlpha", "254" },
            { "ExpiredColorRed", "200" },
            { "ExpiredColorGreen", "0" },
            { "ExpiredColorBlue", "1" },
            { "ModifiedColorAlpha", "253" },
            { "ModifiedColorRed", "2" },
            { "ModifiedColorGreen", "150" },
            { "ModifiedColorBlue", "3" },
            { "WarningColorAlpha", "252" },
            { "WarningColorRed", "4" },
            { "WarningColorGreen", "5" },
            { "WarningColorBlue", "100" },
            { "WarningDisabled", true },
            { "NotificationText", "Borrowed licence expires soon" },
        };

        private string folder;
        private string path;

        public LicBConfigurationAccessorTests()
        {
            // A GUID in N format is 32 hex digits without hyphens, which gives each test a folder
            // of its own.
            this.folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.folder);
            // The schema is copied from the test output folder into the same folder as the config
            // file.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "LicBConfig.xsd"), Path.Combine(this.folder, "LicBConfig.xsd"));
            this.path = Path.Combine(this.folder, "config.xml");
        }

        public void Dispose()
        {
            // The recursive delete removes the schema, the config and any exported files together.
            Directory.Delete(this.folder, true);
        }

        private static void Fill(ILicBConfigurationAccessor accessor)
        {
            foreach (KeyValuePair<string, object> pair in Values)
            {
                // SetValue receives the boxed object from the table, so the bool property needs a
                // bool and every other property needs a string.
                typeof(ILicBConfigurationAccessor).GetProperty(pair.Key).SetValue(accessor, pair.Value);
            }
        }

        private static void AssertValues(ILicBConfigurationAccessor accessor)
        {
            foreach (KeyValuePair<string, object> pair in Values)
            {
                // Assert.Equal on objects compares with Equals, so strings compare by content and
                // the boxed true matches a returned true.
                Assert.Equal(pair.Value, typeof(ILicBConfigurationAccessor).GetProperty(pair.Key).GetValue(accessor));
            }
        }

        private ILicBConfigurationAccessor CreateSaved()
        {
            ILicBConfigurationAccessor accessor = new LicBConfigurationAccessor(this.path);
            string message;
            Assert.True(accessor.Assemble());
            Fill(accessor);
            // The out message becomes the assertion text, so a failing save shows its reason.
            Assert.True(accessor.Save(out message), message);
            return accessor;
        }

        private ILicBConfigurationAccessor Loaded(string file)
        {
            ILicBConfigurationAccessor accessor = new LicBConfigurationAccessor(file);
            string message;
            Assert.True(accessor.Load(out message), message);
            // A successful load must also leave IsValid true.
            Assert.True(accessor.IsValid);
            return accessor;
        }

        [Fact]
        public void SaveWritesChecksumAndEncryptedPassword()
        {
            this.CreateSaved();

            string text = File.ReadAllText(this.path);
            // The saved file holds a 32-digit uppercase hex checksum and a readable ServerAddress,
            // but never the plain password.
            Assert.Matches("<Checksum>[0-9A-F]{32}</Checksum>", text);
            Assert.Contains("<ServerAddress>licences.example.test</ServerAddress>", text);
            Assert.DoesNotContain((string)Values["Password"], text);
        }

        [Fact]
        public void LoadReadsBackEveryValue()
        {
            this.CreateSaved();

            AssertValues(this.Loaded(this.path));
        }

        /// <summary>
        /// Each edit is meant to trip a different check: a changed ServerAddress breaks the
        /// checksum, a deleted NotificationText element breaks the schema, and Red=300 fails the
        /// color check. The trailing '&lt;' makes the find strings match whole element text.
        /// </summary>
        [Theory]
        [InlineData("<ServerAddress>licences.example.test<", "<ServerAddress>other.example.test<", "Checksum is incorrect.")]
        [InlineData("<NotificationText>Borrowed licence expires soon</NotificationText>", "", "Validation against schema failed.")]
        [InlineData("<Red>12</Red>", "<Red>300</Red>", "Validation of color entries failed.")]
        public void LoadRefusesAnEditedFile(string find, string replace, string expected)
        {
            this.CreateSaved();
            File.WriteAllText(this.path, File.ReadAllText(this.path).Replace(find, replace));

            ILicBConfigurationAccessor accessor = new LicBConfigurationAccessor(this.path);
            string message;
            Assert.False(accessor.Load(out message));
            // A refused load leaves IsValid false as well.
            Assert.False(accessor.IsValid);
            Assert.Equal(expected, message);
        }

        [Fact]
        public void LoadRefusesAMissingFile()
        {
            string message;
            Assert.False(new LicBConfigurationAccessor(this.path).Load(out message));
            // The message carries the full path given to the constructor.
            Assert.Equal("File does not exist: " + this.path, message);
        }

        [Fact]
        public void IniExportAndImportCarryTheConfiguration()
        {
            string ini = Path.Combine(this.folder, "config.ini");
            string target = Path.Combine(this.folder, "imported.xml");
            string message;
            Assert.True(this.CreateSaved().ExportIniFile(ini, out message), message);
            string text = File.ReadAllText(ini);
            // The export writes three sections: [General], [SecureSettings] and [Settings].
            Assert.Contains("[General]", text);
            Assert.Contains("[SecureSettings]", text);
            Assert.Contains("[Settings]", text);

            ILicBConfigurationAccessor importer = new LicBConfigurationAccessor(target);
            // A successful import fills the importing accessor and also writes its target XML
            // file, which Loaded then opens and validates.
            Assert.True(importer.ImportIniFile(ini, out message), message);
            AssertValues(importer);
            AssertValues(this.Loaded(target));
        }

        [Fact]
        public void IniExportRefusesOtherExtensionAndMissingFolder()
        {
            ILicBConfigurationAccessor accessor = this.CreateSaved();
            string message;
            // A .txt path is refused by the extension check, and a path in a folder that does not
            // exist is refused with a message naming that folder.
            Assert.False(accessor.ExportIniFile(Path.Combine(this.folder, "config.txt"), out message));
            Assert.Equal("The file extension is not 'ini'.", message);

            string missing = Path.Combine(this.folder, "missing");
            Assert.False(accessor.ExportIniFile(Path.Combine(missing, "config.ini"), out message));
            Assert.Contains(missing, message);
        }

        [Theory]
        [InlineData("Mail=admin@example.test", "")]
        [InlineData("WarningDisabled=True", "WarningDisabled=maybe")]
        [InlineData("DisplayColor_Red=12", "DisplayColor_Red=256")]
        public void IniImportRefusesABadFile(string find, string replace)
        {
            string ini = Path.Combine(this.folder, "config.ini");
            string message;
            Assert.True(this.CreateSaved().ExportIniFile(ini, out message), message);
            File.WriteAllText(ini, File.ReadAllText(ini).Replace(find, replace));

            string target = Path.Combine(this.folder, "imported.xml");
            Assert.False(new LicBConfigurationAccessor(target).ImportIniFile(ini, out message));
            // Every one of these faults gives the same message, and no target XML is created, so a
            // failed import writes nothing.
            Assert.Equal("Failed parsing the INI file.", message);
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void IniImportRefusesOtherExtension()
        {
            string message;
            // Passing the .xml path is refused by the extension check before anything is read.
            Assert.False(new LicBConfigurationAccessor(this.path).ImportIniFile(this.path, out message));
            Assert.Equal("The file extension is not 'ini'.", message);
        }

        [Fact]
        public void XmlExportAndImportCarryTheConfiguration()
        {
            string export = Path.Combine(this.folder, "export.xml");
            string target = Path.Combine(this.folder, "imported.xml");
            string message;
            Assert.True(this.CreateSaved().ExportXmlFile(export, out message), message);

            ILicBConfigurationAccessor importer = new LicBConfigurationAccessor(target);
            // Importing the exported XML also writes the target file, so both the accessor and a
            // fresh load must hold every value.
            Assert.True(importer.ImportXmlFile(export, out message), message);
            AssertValues(importer);
            AssertValues(this.Loaded(target));
        }

        [Fact]
        public void XmlExportAndImportRefuseOtherExtension()
        {
            ILicBConfigurationAccessor accessor = this.CreateSaved();
            string message;
            Assert.False(accessor.ExportXmlFile(Path.Combine(this.folder, "config.ini"), out message));
            Assert.Equal("The file extension is not 'xml'.", message);
            Assert.False(accessor.ImportXmlFile(Path.Combine(this.folder, "config.ini"), out message));
            Assert.Equal("The file extension is not 'xml'.", message);
        }

        [Fact]
        public void XmlImportWithWrongChecksumKeepsTheValues()
        {
            string export = Path.Combine(this.folder, "export.xml");
            string message;
            ILicBConfigurationAccessor accessor = this.CreateSaved();
            Assert.True(accessor.ExportXmlFile(export, out message), message);
            // Changing the port in the export invalidates its checksum.
            File.WriteAllText(export, File.ReadAllText(export).Replace("<ServerPort>27000<", "<ServerPort>27001<"));

            // The refused import leaves the accessor's earlier values untouched, as the
            // AssertValues call below confirms.
            Assert.False(accessor.ImportXmlFile(export, out message));
            Assert.Equal("Checksum is incorrect.", message);
            AssertValues(accessor);
        }

        [Fact]
        public void ClearDeletesTheFile()
        {
            // Clear returns true and removes the saved file from disk.
            Assert.True(this.CreateSaved().Clear());
            Assert.False(File.Exists(this.path));
        }
    }
}
