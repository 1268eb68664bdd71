/*
 * Contract for editing and storing the license borrowing configuration: color channels and other
 * settings exposed as strings or bools, file operations for the backing file, and INI and XML
 * import and export. File operations report their outcome as a bool, and most also return an out
 * message explaining a failure.
 */
namespace torneTec.SessionManagerGUI.LicBConfigManager
{
    public interface ILicBConfigurationAccessor
    {
        /// <summary>
        /// Color channels are strings; the shown implementation only accepts values that parse as
        /// integers from 0 to 255 when it loads a file.
        /// </summary>
        string DisplayColorAlpha { get; set; }
        string DisplayColorBlue { get; set; }
        string DisplayColorGreen { get; set; }
        string DisplayColorRed { get; set; }
        string ExpiredColorAlpha { get; set; }
        string ExpiredColorBlue { get; set; }
        string ExpiredColorGreen { get; set; }
        string ExpiredColorRed { get; set; }
        bool ExportIniFile(string path, out string message);
        bool ExportXmlFile(string path, out string message);
        bool ImportIniFile(string path, out string message);
        bool ImportXmlFile(string path, out string message);
        /// <summary>
        /// True only after a successful Load, Assemble or import in the shown implementation.
        /// </summary>
        bool IsValid { get; }
        bool Load(out string message);
        bool Clear();
        bool Assemble();
        string Mail { get; set; }
        string ModifiedColorAlpha { get; set; }
        string ModifiedColorBlue { get; set; }
        string ModifiedColorGreen { get; set; }
        string ModifiedColorRed { get; set; }
        string WarningColorAlpha { get; set; }
        string WarningColorBlue { get; set; }
        string WarningColorGreen { get; set; }
        string WarningColorRed { get; set; }
        string NotificationText { get; set; }
        string Password { get; set; }
        bool Save(out string message);
        string ServerAddress { get; set; }
        string ServerPort { get; set; }
        bool WarningDisabled { get; set; }
        string WarningPeriod { get; set; }
    }
}
