/*
 * Encrypt/decrypt pair; the configuration accessor runs its password through it.
 */
namespace torneTec.SessionManagerGUI.LicBConfigManager
{
    public interface ICrypter
    {
        string Encrypt(string text);
        string Decrypt(string text);
    }
}
