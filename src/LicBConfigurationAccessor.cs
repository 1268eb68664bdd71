/*
 * Keeps one in-memory license borrowing configuration model and moves it between an XML file, INI
 * files and property edits. Load reads the configured XML file once and accepts it only when the
 * MD5 checksum over the secure settings matches, the re-serialized XML passes the schema beside
 * it, and all sixteen color channels parse as 0 to 255; Assemble starts an empty model instead.
 * The properties read and write the model directly, and Save writes it back after refreshing the
 * checksum. Imports build a separate model, adopt it only on success and save it to the configured
 * path, while exports write the current model to another file.
 */
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Schema;

namespace torneTec.SessionManagerGUI.LicBConfigManager
{
    public class LicBConfigurationAccessor : ILicBConfigurationAccessor
    {
        /// <summary>
        /// Configured XML file; Load, Save and Clear all use it, while import and export paths are
        /// passed in separately.
        /// </summary>
        private string path;
        /// <summary>
        /// Schema file used by ValidateXml; both constructors place it in the same directory as the
        /// configuration file.
        /// </summary>
        private string schemaPath;
        private FileInfo configFile;
        /// <summary>
        /// Password storage goes through this; the model only ever receives Encrypt output from the
        /// Password setter.
        /// </summary>
        private Crypter crypter = new Crypter();
        /// <summary>
        /// Null until Load, Assemble or a successful import assigns it; every property accessor
        /// dereferences it.
        /// </summary>
        private LicenseBorrowingConfig model;
        /// <summary>
        /// Three states: null means no load was attempted, false means the last load or import
        /// failed, true means the model is usable. Load and SaveAs act differently on null than on
        /// false.
        /// </summary>
        private bool? successfullyLoaded;

        /// <summary>
        /// An empty string is rejected the same way as null, with ArgumentNullException. For
        /// "C:\\cfg\\a.xml" the schema is expected at "C:\\cfg\\LicBConfig.xsd".
        /// </summary>
        public LicBConfigurationAccessor(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                throw new ArgumentNullException("filepath");
            }

            this.path = filepath;
            this.configFile = new FileInfo(this.path);
            this.schemaPath = Path.Combine(this.configFile.DirectoryName, "LicBConfig.xsd");
        }

        /// <summary>
        /// Uses fixed relative paths under the machine-wide application data folder for both the
        /// XML file and its schema.
        /// </summary>
        public LicBConfigurationAccessor()
        {
            string appData = Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData);

            this.path = Path.Combine(
                appData, "torneTec\\InstallationManager\\Data\\Config\\LicenseBorrowingConfig.xml");
            this.configFile = new FileInfo(this.path);

            this.schemaPath = Path.Combine(
                appData, "torneTec\\InstallationManager\\Data\\Config\\LicBConfig.xsd");
        }

        public bool IsValid
        {
            get { return this.successfullyLoaded == true; }
        }

        /// <summary>
        /// Builds an empty model with all nested settings and the four color objects created, so
        /// property accessors have objects to work on. Nothing is read from or written to disk
        /// here.
        /// </summary>
        public bool Assemble()
        {
            this.model = new LicenseBorrowingConfig();

            this.model.SecureSettings = new SecureSettings();
            this.model.Settings = new Settings();
            this.model.Settings.ExpiredColor = new Color();
            this.model.Settings.WarningColor = new Color();
            this.model.Settings.ModifiedColor = new Color();
            this.model.Settings.DisplayColor = new Color();

            // Marks the model usable even though its strings are unset; a later Save writes
            // whatever has been filled in.
            this.successfullyLoaded = true;
            return true;
        }

        /// <summary>
        /// Reads the configured file, but only the first time: once Load, Assemble or an import has
        /// set the load state, LoadFrom skips all work and this returns false with an empty
        /// message.
        /// </summary>
        public bool Load(out string message)
        {
            bool success = this.LoadFrom(this.path, out message);
            return success;
        }

        /// <summary>
        /// Checks the model by serializing it back to XML, not by reading the file, so it validates
        /// what the model holds. Any exception, including a missing or unreadable schema file,
        /// makes the result false.
        /// </summary>
        private static bool ValidateXml(LicenseBorrowingConfig config, string schemaFilePath)
        {
            bool isValid = false;
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(config.Serialize());

                // A null target namespace means the namespace is taken from the schema file
                // itself.
                xml.Schemas.Add(null, schemaFilePath);
                // The callback throws on every event, so any validation warning or error ends up
                // in the catch and returns false.
                xml.Validate(ValidationCallBack);
                isValid = true;
            }
            catch
            {
            }

            return isValid;
        }

        /// <summary>
        /// Wraps the schema event's exception so that Validate stops at the first reported problem.
        /// </summary>
        private static void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            throw new Exception("Invalid LicB config file", e.Exception);
        }

        /// <summary>
        /// Runs three checks in order, stopping at the first failure: checksum, schema, then
        /// colors. The model is assigned before the checks, so after a failure it still holds the
        /// parsed file while the load state says false.
        /// </summary>
        private bool LoadFrom(string filepath, out string message)
        {
            message = string.Empty;

            bool success = false;
            // Only an untouched accessor loads; after any earlier attempt, including a failed one,
            // the method returns false and leaves the model unchanged.
            if (!this.successfullyLoaded.HasValue)
            {
                this.successfullyLoaded = false;
                try
                {
                    if (File.Exists(filepath))
                    {
                        this.model = LicenseBorrowingConfig.LoadFromFile(filepath);
                        this.successfullyLoaded = true;
                        success = true;

                        if (!VerifyChecksum(this.model))
                        {
                            this.successfullyLoaded = false;
                            success = false;
                            message = "Checksum is incorrect.";
                        }
                        else if (!ValidateXml(this.model, this.schemaPath))
                        {
                            this.successfullyLoaded = false;
                            success = false;
                            message = "Validation against schema failed.";
                        }
                        else if (!ValidateColors(this.model))
                        {
                            this.successfullyLoaded = false;
                            success = false;
                            message = "Validation of color entries failed.";
                        }
                    }
                    else
                    {
                        // A missing file leaves the load state false, so IsValid stays false and a
                        // later Load also does nothing.
                        message = "File does not exist: " + filepath;
                    }
                }
                catch
                {
                    success = false;
                    this.successfullyLoaded = false;
                    message = "Exceptional behavior for file: " + filepath;
                }
            }

            return success;
        }

        /// <summary>
        /// Same checks as LoadFrom, but it always runs regardless of load state and parses into a
        /// separate model, so the current model is kept when the file fails. A failure still sets
        /// the load state to false, so IsValid turns false even though the previous model remains.
        /// </summary>
        private bool LoadFromForImport(string filepath, out string message)
        {
            message = string.Empty;

            bool success = false;
            LicenseBorrowingConfig newModel = null;

            try
            {
                if (File.Exists(filepath))
                {
                    newModel = LicenseBorrowingConfig.LoadFromFile(filepath);
                    this.successfullyLoaded = true;
                    success = true;

                    if (!VerifyChecksum(newModel))
                    {
                        this.successfullyLoaded = false;
                        success = false;
                        message = "Checksum is incorrect.";
                    }
                    else if (!ValidateXml(newModel, this.schemaPath))
                    {
                        this.successfullyLoaded = false;
                        success = false;
                        message = "Validation against schema failed.";
                    }
                    else if (!ValidateColors(newModel))
                    {
                        this.successfullyLoaded = false;
                        success = false;
                        message = "Validation of color entries failed.";
                    }
                }
                else
                {
                    message = "File does not exist: " + filepath;
                }
            }
            catch
            {
                success = false;
                this.successfullyLoaded = false;
                message = "Exceptional behavior for file: " + filepath;
            }

            // The model is replaced only when every check has passed.
            if (success && this.successfullyLoaded == true && newModel != null)
            {
                this.model = newModel;
            }

            return success;
        }

        /// <summary>
        /// Uses non-short-circuit &amp;= so every one of the sixteen channels is checked, though
        /// the result only says whether all passed.
        /// </summary>
        private static bool ValidateColors(LicenseBorrowingConfig config)
        {
            bool isValid = true;

            Color color = config.Settings.WarningColor;
            isValid &= ValidateColor(color.Alpha);
            isValid &= ValidateColor(color.Red);
            isValid &= ValidateColor(color.Green);
            isValid &= ValidateColor(color.Blue);

            color = config.Settings.ExpiredColor;
            isValid &= ValidateColor(color.Alpha);
            isValid &= ValidateColor(color.Red);
            isValid &= ValidateColor(color.Green);
            isValid &= ValidateColor(color.Blue);

            color = config.Settings.ModifiedColor;
            isValid &= ValidateColor(color.Alpha);
            isValid &= ValidateColor(color.Red);
            isValid &= ValidateColor(color.Green);
            isValid &= ValidateColor(color.Blue);

            color = config.Settings.DisplayColor;
            isValid &= ValidateColor(color.Alpha);
            isValid &= ValidateColor(color.Red);
            isValid &= ValidateColor(color.Green);
            isValid &= ValidateColor(color.Blue);

            return isValid;
        }

        /// <summary>
        /// Accepts only integer text from 0 to 255, e.g. "0" and "255" pass while "256", "-1",
        /// "1.5" and blank text fail. int.TryParse with default styles also accepts surrounding
        /// whitespace, so " 12 " passes.
        /// </summary>
        private static bool ValidateColor(string col)
        {
            bool isValid = false;

            int result;
            if (!string.IsNullOrWhiteSpace(col) && int.TryParse(col, out result) && result >= 0 && result <= 255)
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Writes to the configured file; see SaveAs for the load and checksum steps.
        /// </summary>
        public bool Save(out string message)
        {
            bool success = this.SaveAs(this.path, out message);
            return success;
        }

        /// <summary>
        /// A never-loaded accessor loads the configured file first and, if that fails, returns
        /// false with the load message. A state that is already false from an earlier failed load
        /// does not block the write attempt.
        /// </summary>
        public bool SaveAs(string location, out string message)
        {
            message = string.Empty;

            bool success = true;
            if (!this.successfullyLoaded.HasValue)
            {
                success = this.Load(out message);
            }

            if (success)
            {
                try
                {
                    // The checksum must be recomputed before writing so that the file passes
                    // VerifyChecksum on its next load; any change made through the secure-setting
                    // properties changes the hash.
                    this.UpdateChecksum();
                    this.model.SaveToFile(location);
                    success = true;
                }
                catch
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Only SecureSettings are hashed, so edits to colors, WarningDisabled or the notification
        /// text do not affect the checksum. The comparison is case-sensitive, and CalculateMD5Hash
        /// produces uppercase hex, so a lowercase checksum in the file does not match.
        /// </summary>
        private static bool VerifyChecksum(LicenseBorrowingConfig config)
        {
            string md5String = CalculateMD5Hash(config.SecureSettings.Serialize());
            return config.Checksum.Equals(md5String);
        }

        private void UpdateChecksum()
        {
            string text = this.model.SecureSettings.Serialize();
            this.model.Checksum = CalculateMD5Hash(text);
        }

        /// <summary>
        /// Returns the MD5 of the input as 32 uppercase hex characters, two per byte, e.g. byte
        /// 0x0A becomes "0A".
        /// </summary>
        public static string CalculateMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Encoding.ASCII turns every character above 0x7F into '?', and the hash is
                // computed over those bytes.
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hash = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("X2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// FileInfo.Extension includes the leading dot and the match ignores case, so "conf.INI"
        /// matches ".ini". Null or whitespace paths return false without building a FileInfo.
        /// </summary>
        private bool IsFileWithExtension(string path, string ext)
        {
            bool result = false;
            if (!string.IsNullOrWhiteSpace(path) && new FileInfo(path).Extension.Equals(ext, StringComparison.InvariantCultureIgnoreCase))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Only checks the extension here; the file location check and every write happen in
        /// MapConfigXmlToIniFormat.
        /// </summary>
        public bool ExportIniFile(string path, out string message)
        {
            message = string.Empty;

            bool success = false;
            if (this.IsFileWithExtension(path, ".ini"))
            {
                success = this.MapConfigXmlToIniFormat(path, out message);
            }
            else
            {
                message = "The file extension is not 'ini'.";
            }

            return success;
        }

        /// <summary>
        /// Writes the current model into three INI sections without saving or re-validating it.
        /// Because each write is combined with &amp;=, all keys are attempted even after one fails,
        /// and the message only reports that some write failed.
        /// </summary>
        private bool MapConfigXmlToIniFormat(string path, out string message)
        {
            message = string.Empty;
            bool success = true;
            IniFileAccessor accessor = new IniFileAccessor(path);
            // When the location check fails, its own message is returned and nothing is written.
            if (accessor.VerifyFileLocation(out message))
            {
                // Exports the checksum as the model holds it now, which is the value from the last
                // load or save and not a fresh hash.
                success &= accessor.WritePrivateProfileString("General", "Checksum", this.model.Checksum);

                success &= accessor.WritePrivateProfileString("SecureSettings", "ServerPort", this.model.SecureSettings.ServerPort);
                success &= accessor.WritePrivateProfileString("SecureSettings", "Mail", this.model.SecureSettings.Mail);
                // Writes the stored password text, i.e. what the Password setter produced with
                // Encrypt, not the Decrypt result the property returns.
                success &= accessor.WritePrivateProfileString("SecureSettings", "Password", this.model.SecureSettings.Password);
                success &= accessor.WritePrivateProfileString("SecureSettings", "ServerAddress", this.model.SecureSettings.ServerAddress);
                success &= accessor.WritePrivateProfileString("SecureSettings", "WarningPeriod", this.model.SecureSettings.WarningPeriod);

                success &= accessor.WritePrivateProfileString("Settings", "DisplayColor_Alpha", this.model.Settings.DisplayColor.Alpha);
                success &= accessor.WritePrivateProfileString("Settings", "DisplayColor_Red", this.model.Settings.DisplayColor.Red);
                success &= accessor.WritePrivateProfileString("Settings", "DisplayColor_Green", this.model.Settings.DisplayColor.Green);
                success &= accessor.WritePrivateProfileString("Settings", "DisplayColor_Blue", this.model.Settings.DisplayColor.Blue);

                success &= accessor.WritePrivateProfileString("Settings", "ExpiredColor_Alpha", this.model.Settings.ExpiredColor.Alpha);
                success &= accessor.WritePrivateProfileString("Settings", "ExpiredColor_Red", this.model.Settings.ExpiredColor.Red);
                success &= accessor.WritePrivateProfileString("Settings", "ExpiredColor_Green", this.model.Settings.ExpiredColor.Green);
                success &= accessor.WritePrivateProfileString("Settings", "ExpiredColor_Blue", this.model.Settings.ExpiredColor.Blue);

                success &= accessor.WritePrivateProfileString("Settings", "ModifiedColor_Alpha", this.model.Settings.ModifiedColor.Alpha);
                success &= accessor.WritePrivateProfileString("Settings", "ModifiedColor_Red", this.model.Settings.ModifiedColor.Red);
                success &= accessor.WritePrivateProfileString("Settings", "ModifiedColor_Green", this.model.Settings.ModifiedColor.Green);
                success &= accessor.WritePrivateProfileString("Settings", "ModifiedColor_Blue", this.model.Settings.ModifiedColor.Blue);

                success &= accessor.WritePrivateProfileString("Settings", "WarningColor_Alpha", this.model.Settings.WarningColor.Alpha);
                success &= accessor.WritePrivateProfileString("Settings", "WarningColor_Red", this.model.Settings.WarningColor.Red);
                success &= accessor.WritePrivateProfileString("Settings", "WarningColor_Green", this.model.Settings.WarningColor.Green);
                success &= accessor.WritePrivateProfileString("Settings", "WarningColor_Blue", this.model.Settings.WarningColor.Blue);

                // bool.ToString gives "True" or "False", which the INI import's bool.TryParse
                // accepts back.
                success &= accessor.WritePrivateProfileString("Settings", "WarningDisabled", this.model.Settings.WarningDisabled.ToString());
                success &= accessor.WritePrivateProfileString("Settings", "NotificationText", this.model.Settings.NotificationText);
                if (!success)
                {
                    message = "Failed writing INI file.";
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Accepts only ".ini" files; on success the imported values also replace the model and are
        /// saved to the configured XML file.
        /// </summary>
        public bool ImportIniFile(string path, out string message)
        {
            message = string.Empty;

            bool success = false;
            if (this.IsFileWithExtension(path, ".ini"))
            {
                success = this.MapIniToXmlFormat(path, out message);
            }
            else
            {
                message = "The file extension is not 'ini'.";
            }

            return success;
        }

        /// <summary>
        /// Reads every key into a fresh model, stopping further reads once one key fails. The model
        /// is adopted only if all keys are read and all color numbers are in range. Neither the
        /// checksum from the INI nor the schema is checked here; Save recomputes the checksum
        /// before writing.
        /// </summary>
        private bool MapIniToXmlFormat(string path, out string message)
        {
            message = string.Empty;
            bool success = true;
            IniFileAccessor accessor = new IniFileAccessor(path);
            var newModel = new LicenseBorrowingConfig();

            string value;
            // The read value is assigned even when the read failed, but the false result stops
            // every later block.
            success &= accessor.GetPrivateProfileString("General", "Checksum", out value);
            newModel.Checksum = value;
            if (success)
            {
                success &= accessor.GetPrivateProfileString("SecureSettings", "ServerPort", out value);
                newModel.SecureSettings.ServerPort = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("SecureSettings", "Mail", out value);
                newModel.SecureSettings.Mail = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("SecureSettings", "Password", out value);
                newModel.SecureSettings.Password = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("SecureSettings", "ServerAddress", out value);
                newModel.SecureSettings.ServerAddress = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("SecureSettings", "WarningPeriod", out value);
                newModel.SecureSettings.WarningPeriod = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "DisplayColor_Alpha", out value);
                newModel.Settings.DisplayColor.Alpha = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "DisplayColor_Red", out value);
                newModel.Settings.DisplayColor.Red = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "DisplayColor_Green", out value);
                newModel.Settings.DisplayColor.Green = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "DisplayColor_Blue", out value);
                newModel.Settings.DisplayColor.Blue = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ExpiredColor_Alpha", out value);
                newModel.Settings.ExpiredColor.Alpha = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ExpiredColor_Red", out value);
                newModel.Settings.ExpiredColor.Red = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ExpiredColor_Green", out value);
                newModel.Settings.ExpiredColor.Green = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ExpiredColor_Blue", out value);
                newModel.Settings.ExpiredColor.Blue = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ModifiedColor_Alpha", out value);
                newModel.Settings.ModifiedColor.Alpha = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ModifiedColor_Red", out value);
                newModel.Settings.ModifiedColor.Red = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ModifiedColor_Green", out value);
                newModel.Settings.ModifiedColor.Green = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "ModifiedColor_Blue", out value);
                newModel.Settings.ModifiedColor.Blue = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "WarningColor_Alpha", out value);
                newModel.Settings.WarningColor.Alpha = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "WarningColor_Red", out value);
                newModel.Settings.WarningColor.Red = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "WarningColor_Green", out value);
                newModel.Settings.WarningColor.Green = value;
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "WarningColor_Blue", out value);
                newModel.Settings.WarningColor.Blue = value;
            }

            if (success)
            {
                // bool.TryParse ignores case, so "true" and "FALSE" work while values such as "1"
                // or "yes" fail the import.
                success &= accessor.GetPrivateProfileString("Settings", "WarningDisabled", out value);
                bool b;
                if (bool.TryParse(value, out b))
                {
                    newModel.Settings.WarningDisabled = b;
                }
                else
                {
                    success = false;
                }
            }

            if (success)
            {
                success &= accessor.GetPrivateProfileString("Settings", "NotificationText", out value);
                newModel.Settings.NotificationText = value;
            }

            if (!success)
            {
                message = "Failed parsing the INI file.";
            }

            // Here only text that parses as an integer is range-checked, e.g. "300" fails; text
            // that is not an integer passes this check.
            if (success)
            {
                success &= CheckIntTypeAndRange(newModel.Settings.DisplayColor.Alpha);
                success &= CheckIntTypeAndRange(newModel.Settings.DisplayColor.Red);
                success &= CheckIntTypeAndRange(newModel.Settings.DisplayColor.Green);
                success &= CheckIntTypeAndRange(newModel.Settings.DisplayColor.Blue);

                success &= CheckIntTypeAndRange(newModel.Settings.ExpiredColor.Alpha);
                success &= CheckIntTypeAndRange(newModel.Settings.ExpiredColor.Red);
                success &= CheckIntTypeAndRange(newModel.Settings.ExpiredColor.Green);
                success &= CheckIntTypeAndRange(newModel.Settings.ExpiredColor.Blue);

                success &= CheckIntTypeAndRange(newModel.Settings.ModifiedColor.Alpha);
                success &= CheckIntTypeAndRange(newModel.Settings.ModifiedColor.Red);
                success &= CheckIntTypeAndRange(newModel.Settings.ModifiedColor.Green);
                success &= CheckIntTypeAndRange(newModel.Settings.ModifiedColor.Blue);

                success &= CheckIntTypeAndRange(newModel.Settings.WarningColor.Alpha);
                success &= CheckIntTypeAndRange(newModel.Settings.WarningColor.Red);
                success &= CheckIntTypeAndRange(newModel.Settings.WarningColor.Green);
                success &= CheckIntTypeAndRange(newModel.Settings.WarningColor.Blue);
            }

            if (!success)
            {
                message = "Failed parsing the INI file.";
            }

            // Adopting the model and setting the load state first means SaveAs skips its Load step
            // and writes this model straight to the configured file.
            if (success)
            {
                this.model = newModel;
                this.successfullyLoaded = true;
                string tmpMessage;
                // A failed save only replaces the message; the method still returns true because
                // the import itself succeeded.
                if (!this.Save(out tmpMessage))
                {
                    message = tmpMessage;
                }
            }

            return success;
        }

        /// <summary>
        /// Returns false only for integer text outside 0 to 255, e.g. "-1" or "256"; empty or
        /// non-numeric text returns true.
        /// </summary>
        private static bool CheckIntTypeAndRange(string text)
        {
            bool success = true;

            int number;
            if (int.TryParse(text, out number))
            {
                if (number < 0 || number > 255)
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Writes the current model with a refreshed checksum to the given path; the configured
        /// file is not touched unless SaveAs first has to load it.
        /// </summary>
        public bool ExportXmlFile(string path, out string message)
        {
            message = string.Empty;

            bool success = false;
            if (this.IsFileWithExtension(path, ".xml"))
            {
                success = this.SaveAs(path, out message);
            }
            else
            {
                message = "The file extension is not 'xml'.";
            }

            return success;
        }

        /// <summary>
        /// A valid file becomes the current model and is immediately saved to the configured path,
        /// not to the import path.
        /// </summary>
        public bool ImportXmlFile(string path, out string message)
        {
            message = string.Empty;

            bool success = false;
            try
            {
                if (this.IsFileWithExtension(path, ".xml"))
                {
                    // The && skips Save when the import fails, keeping the import's message; after
                    // a successful import, Save's message replaces it.
                    if (this.LoadFromForImport(path, out message) && this.Save(out message))
                    {
                        success = true;
                    }
                }
                else
                {
                    message = "The file extension is not 'xml'.";
                }
            }
            catch
            {
                message = "Failed parsing the XML file.";
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Like every accessor below, this reads or writes the model directly and needs a model
        /// from Load, Assemble or an import, since model is null before that. Setters only change
        /// memory until Save is called.
        /// </summary>
        public string ServerPort
        {
            get { return this.model.SecureSettings.ServerPort; }
            set { this.model.SecureSettings.ServerPort = value; }
        }

        public string Mail
        {
            get { return this.model.SecureSettings.Mail; }
            set { this.model.SecureSettings.Mail = value; }
        }

        public string Password
        {
            // Returns the Decrypt result of the stored text, so callers never see the stored form.
            get { return this.crypter.Decrypt(this.model.SecureSettings.Password); }
            // Stores only the Encrypt output; changing the password also changes the checksum
            // computed at the next save.
            set { this.model.SecureSettings.Password = this.crypter.Encrypt(value); }
        }

        public string ServerAddress
        {
            get { return this.model.SecureSettings.ServerAddress; }
            set { this.model.SecureSettings.ServerAddress = value; }
        }

        public string WarningPeriod
        {
            get { return this.model.SecureSettings.WarningPeriod; }
            set { this.model.SecureSettings.WarningPeriod = value; }
        }

        public string DisplayColorAlpha
        {
            get { return this.model.Settings.DisplayColor.Alpha; }
            set { this.model.Settings.DisplayColor.Alpha = value; }
        }

        public string DisplayColorRed
        {
            get { return this.model.Settings.DisplayColor.Red; }
            set { this.model.Settings.DisplayColor.Red = value; }
        }

        public string DisplayColorGreen
        {
            get { return this.model.Settings.DisplayColor.Green; }
            set { this.model.Settings.DisplayColor.Green = value; }
        }

        public string DisplayColorBlue
        {
            get { return this.model.Settings.DisplayColor.Blue; }
            set { this.model.Settings.DisplayColor.Blue = value; }
        }

        public string ExpiredColorAlpha
        {
            get { return this.model.Settings.ExpiredColor.Alpha; }
            set { this.model.Settings.ExpiredColor.Alpha = value; }
        }

        public string ExpiredColorRed
        {
            get { return this.model.Settings.ExpiredColor.Red; }
            set { this.model.Settings.ExpiredColor.Red = value; }
        }

        public string ExpiredColorGreen
        {
            get { return this.model.Settings.ExpiredColor.Green; }
            set { this.model.Settings.ExpiredColor.Green = value; }
        }

        public string ExpiredColorBlue
        {
            get { return this.model.Settings.ExpiredColor.Blue; }
            set { this.model.Settings.ExpiredColor.Blue = value; }
        }

        public string ModifiedColorAlpha
        {
            get { return this.model.Settings.ModifiedColor.Alpha; }
            set { this.model.Settings.ModifiedColor.Alpha = value; }
        }

        public string ModifiedColorRed
        {
            get { return this.model.Settings.ModifiedColor.Red; }
            set { this.model.Settings.ModifiedColor.Red = value; }
        }

        public string ModifiedColorGreen
        {
            get { return this.model.Settings.ModifiedColor.Green; }
            set { this.model.Settings.ModifiedColor.Green = value; }
        }

        public string ModifiedColorBlue
        {
            get { return this.model.Settings.ModifiedColor.Blue; }
            set { this.model.Settings.ModifiedColor.Blue = value; }
        }

        public bool WarningDisabled
        {
            get { return this.model.Settings.WarningDisabled; }
            set { this.model.Settings.WarningDisabled = value; }
        }

        public string WarningColorAlpha
        {
            get { return this.model.Settings.WarningColor.Alpha; }
            set { this.model.Settings.WarningColor.Alpha = value; }
        }

        public string WarningColorRed
        {
            get { return this.model.Settings.WarningColor.Red; }
            set { this.model.Settings.WarningColor.Red = value; }
        }

        public string WarningColorGreen
        {
            get { return this.model.Settings.WarningColor.Green; }
            set { this.model.Settings.WarningColor.Green = value; }
        }

        public string WarningColorBlue
        {
            get { return this.model.Settings.WarningColor.Blue; }
            set { this.model.Settings.WarningColor.Blue = value; }
        }

        public string NotificationText
        {
            get { return this.model.Settings.NotificationText; }
            set { this.model.Settings.NotificationText = value; }
        }

        /// <summary>
        /// Deletes the configured XML file only; the in-memory model and load state stay as they
        /// are. FileInfo.Delete does nothing when the file is missing, so that case returns true,
        /// while errors such as access denial return false.
        /// </summary>
        public bool Clear()
        {
            bool success = true;
            try
            {
                this.configFile.Delete();
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }
    }
}
