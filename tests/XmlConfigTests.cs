/*
 * Checks the XML configuration reader and writer, and the serialization helpers, against real
 * files in the temp folder under fresh Guid names, deleted at the end. XmlConfig is used through
 * two instances on one file, so values written by the first must reach disk before the second can
 * read them. The serialization test also covers file naming: how UpdateFilename picks the next
 * free numbered name and which names IsValidFilename rejects.
 */
using System;
using System.IO;
using Util;
using Xunit;

namespace Tests
{
    public class XmlConfigTests
    {
        [Fact]
        public void SetValueIsReadBackAndMissingOrBadValuesGiveTheDefault()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(file, "<config><unclosed>");
            var written = new XmlConfig(file);
            // A file that does not parse is replaced by an empty config root when it is opened.
            Assert.EndsWith("<config />", File.ReadAllText(file));
            written.SetValue("Camera", "Exposure", 5);
            written.SetValue("Camera", "Mode", "auto");

            var config = new XmlConfig(file);
            Assert.Equal("5", config.GetValue("Camera", "Exposure", "def"));
            // A value can be reached by section and key, or by a full path from the config root.
            Assert.Equal("auto", config.GetValue("/config/Camera/Mode", "def"));
            Assert.Equal(5, config.GetValueInt("/config/Camera/Exposure", -1));
            Assert.Equal("def", config.GetValue("Camera", "Gain", "def"));
            Assert.Equal(-1, config.GetValueInt("/config/Camera/Gain", -1));
            // GetValueInt returns the default both for a missing node and for text that is not a
            // number, such as auto.
            Assert.Equal(-1, config.GetValueInt("/config/Camera/Mode", -1));
            File.Delete(file);
        }
    }

    public class SerializationTests
    {
        public class Settings
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void XmlRoundTripAndFreeFileNames()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "scan.xml");
            Assert.Null(Serialization.DeserializeFromXML(typeof(Settings), file));
            // A name not yet taken comes back unchanged.
            Assert.Equal(file, Serialization.UpdateFilename(file));

            Serialization.SerializeToXML(typeof(Settings), new Settings { Name = "a", Count = 3 }, file);
            var back = (Settings)Serialization.DeserializeFromXML(typeof(Settings), file);
            Assert.Equal("a", back.Name);
            Assert.Equal(3, back.Count);

            string next = Serialization.UpdateFilename(file);
            Assert.Equal(Path.Combine(folder, "scan (1).xml"), next);
            File.WriteAllText(next, "");
            // Numbering takes the first free suffix, so with scan (1) taken the next name is scan
            // (2).
            Assert.Equal(Path.Combine(folder, "scan (2).xml"), Serialization.UpdateFilename(file));
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            // A bare name is checked against the current directory and returned without a folder.
            Assert.Equal("scan (2).xml", Serialization.UpdateFilename("scan.xml"));
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(folder, true);

            Assert.True(Serialization.IsValidFilename("scan.xml"));
            // Rejected: the empty name, a parent-directory reference, and names holding a
            // backslash or a double quote.
            foreach (string bad in new[] { "", "..", "a\\b", "a\"b" })
            {
                Assert.False(Serialization.IsValidFilename(bad), bad);
            }
        }
    }
}
