/*
 * Plain data model of the license-borrowing configuration, which XmlSerializer maps to XML using
 * the property names as element names, such as Checksum, ServerAddress or Red. The root holds a
 * checksum, the SecureSettings block (server, port, mail, password, warning period) and the
 * Settings block (four colors, a warning switch and a notification text). Every leaf value except
 * WarningDisabled is a string. The constructors create the nested objects, so a fresh instance has
 * no null blocks.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace torneTec.SessionManagerGUI.LicBConfigManager
{
    public class LicenseBorrowingConfig
    {
        public LicenseBorrowingConfig()
        {
            this.SecureSettings = new SecureSettings();
            this.Settings = new Settings();
        }

        public string Checksum { get; set; }

        public SecureSettings SecureSettings { get; set; }

        public Settings Settings { get; set; }

        public static LicenseBorrowingConfig LoadFromFile(string fileName)
        {
            // Nothing is validated here: a missing file or malformed XML throws, and absent string
            // elements leave their properties null.
            using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8))
            {
                return (LicenseBorrowingConfig)new XmlSerializer(typeof(LicenseBorrowingConfig)).Deserialize(reader);
            }
        }

        public void SaveToFile(string fileName)
        {
            // The file is overwritten rather than appended to, and it is written without a
            // byte-order mark.
            using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(false)))
            {
                new XmlSerializer(typeof(LicenseBorrowingConfig)).Serialize(writer, this);
            }
        }

        public string Serialize()
        {
            return SerializeToString(this);
        }

        internal static string SerializeToString(object value)
        {
            // A StringWriter reports UTF-16, so the XML declaration in the returned text names
            // utf-16 whatever encoding SaveToFile uses.
            using (StringWriter writer = new StringWriter())
            {
                // Using value.GetType() lets SecureSettings serialize on its own under its own
                // root element.
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }
    }

    public class SecureSettings
    {
        public string ServerAddress { get; set; }

        public string ServerPort { get; set; }

        public string Mail { get; set; }

        public string Password { get; set; }

        public string WarningPeriod { get; set; }

        public string Serialize()
        {
            return LicenseBorrowingConfig.SerializeToString(this);
        }
    }

    public class Settings
    {
        public Settings()
        {
            this.DisplayColor = new Color();
            this.ExpiredColor = new Color();
            this.ModifiedColor = new Color();
            this.WarningColor = new Color();
        }

        public Color DisplayColor { get; set; }

        public Color ExpiredColor { get; set; }

        public Color ModifiedColor { get; set; }

        public Color WarningColor { get; set; }

        public bool WarningDisabled { get; set; }

        public string NotificationText { get; set; }
    }

    public class Color
    {
        public string Alpha { get; set; }

        public string Red { get; set; }

        public string Green { get; set; }

        public string Blue { get; set; }
    }
}
