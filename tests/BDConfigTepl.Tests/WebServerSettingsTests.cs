/*
 * Tests Settings against an XML file. Assigning FileName loads the file, Set returns false for an
 * unknown key, and after Apply a second Settings on the same file reads the new values. Without a
 * loaded document, or with a file that has only one key, calls throw SettingsException.
 */
using System.IO;
using BELRINIA.WebServer.Core;
using Xunit;

namespace BDConfigTepl.Tests
{
    public class WebServerSettingsTests
    {
        private static string WriteSettingsFile()
        {
            // GetTempFileName creates an empty file, which is then overwritten with the full set
            // of keys.
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "<settings><param>" +
                "<p key=\"sv_server_build\" value=\"1\"/>" +
                "<p key=\"sv_adm_user_name\" value=\"admin\"/>" +
                "<p key=\"sv_adm_user_pass\" value=\"\"/>" +
                "<p key=\"sv_color_theme\" value=\"blue\"/>" +
                "<p key=\"sv_keep_alive\" value=\"true\"/>" +
                "<p key=\"sv_db_host\" value=\"\"/>" +
                "</param></settings>");
            return file;
        }

        [Fact]
        public void SetApplyAndReadBackFromNewSettings()
        {
            string file = WriteSettingsFile();
            var settings = new Settings { FileName = file };
            Assert.True(settings.Set(Settings.SV_DB_HOST, "127.0.0.1"));
            // An unknown key is refused and not added.
            Assert.False(settings.Set("sv_no_such_key", "x"));
            Assert.True(settings.Apply());

            var again = new Settings { FileName = file };
            Assert.Equal("127.0.0.1", again.Get(Settings.SV_DB_HOST));
            // GetBool reads the text value true as true.
            Assert.True(again.GetBool(Settings.SV_KEEP_ALIVE));
        }

        [Fact]
        public void WithoutDocumentEveryCallThrows()
        {
            // No FileName is set, so no document is loaded.
            var settings = new Settings();
            Assert.Throws<SettingsException>(() => settings.Get(Settings.SV_DB_HOST));
            Assert.Throws<SettingsException>(() => settings.Apply());

            string bad = Path.GetTempFileName();
            File.WriteAllText(bad, "<settings><param><p key=\"sv_server_build\" value=\"1\"/></param></settings>");
            // The exception comes from assigning FileName, which loads the file.
            Assert.Throws<SettingsException>(() => new Settings { FileName = bad });
        }
    }
}
