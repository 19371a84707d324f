/*
 * Reads and writes objects as XML files with XmlSerializer and picks free file names in a folder.
 * UpdateFilename relies on FileExists, which compares names without extensions, to add a numeric
 * suffix. IsValidFilename checks a bare file name.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;


namespace Util
{
    public static class Serialization
    {
        /// <summary>
        /// Creates or overwrites filename with obj serialized as type t.
        /// </summary>
        public static void SerializeToXML(Type t, Object obj, string filename)
        {
            XmlSerializer s = new XmlSerializer(t);
            using (TextWriter w = new StreamWriter(filename))
            {
                s.Serialize(w, obj);
                w.Close();
            }
        }

        public static Object DeserializeFromXML(Type t, string filename)
        {
            XmlSerializer deserializer = new XmlSerializer(t);
            // A missing file gives null, but a malformed one still throws from Deserialize.
            if (File.Exists(filename))
            {
                using (TextReader textReader = new StreamReader(filename))
                {
                    Object obj = deserializer.Deserialize(textReader);
                    textReader.Close();

                    return obj;
                }
            }
            else
            {
                return null;
            }
        }

        public static bool FileExists(string file, string path)
        {
            file = Path.GetFileNameWithoutExtension(file);
            // Compares names without extensions, so "a.txt" counts as taken when "a.png" exists.
            // An empty path, as a bare file name gives, is the current folder.
            return Directory.GetFiles(path == "" ? "." : path).Select(str => Path.GetFileNameWithoutExtension(str)).Contains(file);
        }
        
        /// <summary>
        /// Returns filename unchanged if its base name is free. Otherwise it returns the first free
        /// "name (n)", counting n from 1. For example, "shot.png" with "shot.jpg" and "shot
        /// (1).png" present gives "shot (2).png".
        /// </summary>
        public static string UpdateFilename(string filename)
        {
            string CurPath = Path.GetDirectoryName(filename);
            string NewFileName = Path.GetFileNameWithoutExtension(filename);
            string Ext = Path.GetExtension(filename);

            if (FileExists(NewFileName, CurPath))
            {
                int i = 1;
                while (FileExists(NewFileName + " (" + i + ")", CurPath)) i++;

                NewFileName = Path.Combine(CurPath, NewFileName + " (" + i + ")" + Ext);
            }
            else
            {
                NewFileName = filename;
            }

            return NewFileName;
        }

        /// <summary>
        /// Accepts only a bare name of 1 to 255 characters with no "..", backslash, quote or
        /// invalid file name character. Since "/" and ":" are invalid, any path is refused.
        /// </summary>
        public static bool IsValidFilename(string filename)
        {
            // Check for various conditions which apply to both files and folders
            try
            {
                // Built so that malformed names throw into the catch; null also ends there as
                // false.
                var fileinfo = new FileInfo(filename);

                if (string.IsNullOrEmpty(filename) || filename.Length > 255)
                {
                    return false;
                }
                else
                {
                    if (new[] { "..", "\\", "\""}.Any(s => filename.Contains(s)))
                    {
                        return false;
                    }
                    else
                    {
                        if (Path.GetInvalidFileNameChars().Any(c => filename.Contains(c.ToString()))) return false;
                    }
                }
            }
            catch { return false; }

            return true;
        }
    }
}
