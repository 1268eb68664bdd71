/*
 * Reads and writes key=value entries grouped under [section] headers in a text file, with no state
 * besides the path. Each write loads the whole file into a list of lines, edits that list and
 * rewrites every line as UTF-8 without a byte-order mark, so calls do not depend on one another.
 * Section and key names match case-insensitively. A missing file reads as empty, so the first
 * write creates it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace torneTec.SessionManagerGUI.LicBConfigManager
{
    public class IniFileAccessor
    {
        private string path;

        public IniFileAccessor(string path)
        {
            this.path = path;
        }

        public bool VerifyFileLocation(out string message)
        {
            message = string.Empty;

            // Only the parent folder of the full path is checked, and when it is missing the
            // message names that folder, not the file.
            string folder = Path.GetDirectoryName(Path.GetFullPath(this.path));
            bool success = Directory.Exists(folder);
            if (!success)
            {
                message = "The folder does not exist: " + folder;
            }

            return success;
        }

        public bool WritePrivateProfileString(string section, string key, string value)
        {
            bool success = true;
            try
            {
                List<string> lines = this.ReadLines();
                int sectionIndex = FindSection(lines, section);
                if (sectionIndex < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionIndex = lines.Count - 1;
                }

                int end;
                int keyIndex = FindKey(lines, sectionIndex, key, out end);
                if (keyIndex < 0)
                {
                    // Inserting at end keeps a new key inside its section, either just before the
                    // next header or at the end of the file.
                    lines.Insert(end, key + "=" + value);
                }
                else
                {
                    lines[keyIndex] = key + "=" + value;
                }

                File.WriteAllLines(this.path, lines, new UTF8Encoding(false));
            }
            catch
            {
                // Any exception while reading or writing, such as a locked file or a missing
                // folder, becomes false, and the file is not rewritten.
                success = false;
            }

            return success;
        }

        public bool GetPrivateProfileString(string section, string key, out string value)
        {
            value = string.Empty;

            bool success = false;
            List<string> lines = this.ReadLines();
            int sectionIndex = FindSection(lines, section);
            int end;
            int keyIndex = sectionIndex < 0 ? -1 : FindKey(lines, sectionIndex, key, out end);
            if (keyIndex >= 0)
            {
                // The value is everything after the first '=', trimmed, so the line 'Mail = a=b'
                // gives 'a=b'.
                value = lines[keyIndex].Substring(lines[keyIndex].IndexOf('=') + 1).Trim();
                success = true;
            }

            return success;
        }

        private List<string> ReadLines()
        {
            List<string> lines = new List<string>();
            if (File.Exists(this.path))
            {
                lines.AddRange(File.ReadAllLines(this.path, Encoding.UTF8));
            }

            return lines;
        }

        private static int FindSection(List<string> lines, string section)
        {
            return lines.FindIndex(line => line.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }

        private static int FindKey(List<string> lines, int sectionIndex, string key, out int end)
        {
            int keyIndex = -1;
            end = sectionIndex + 1;
            // The scan stops at the next line that starts with '[' after leading spaces. For
            // example, with the lines [A], x=1, [B], sectionIndex 0 and key x, keyIndex is 1 and
            // end is 2. Only the first matching key counts, and a line that starts with '=' is
            // never a key.
            while (end < lines.Count && !lines[end].TrimStart().StartsWith("["))
            {
                int equals = lines[end].IndexOf('=');
                if (keyIndex < 0 && equals > 0 && lines[end].Substring(0, equals).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    keyIndex = end;
                }

                end++;
            }

            return keyIndex;
        }
    }
}
