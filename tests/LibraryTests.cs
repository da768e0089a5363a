/*
 * Tests the library parts without a server. It covers the e-mail checks, the Registered flag round
 * trip through a settings file, user info stored in a folder, both languages covering the dialog's
 * keys, and DownloadURL when nothing listens. Each test instance gets its own random temp folder,
 * which Dispose deletes; because xUnit creates a new instance per test, the tests share no files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using AlbeLix.Internet;
using AlbeLix.Other;
using AlvoVo;
using CalviRa;
using Xunit;
using ZenviRio;

namespace DrameLin.Tests
{
    public class LibraryTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Asks the OS for a free loopback port by binding to port 0 and then releases it, so the
        /// port is only likely to stay free until it is used.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private LiteRegistrationManager NewManager(string settingsFile)
        {
            return new LiteRegistrationManager(new SettingsKeeper(settingsFile), new LanguageInfo("en-US"), "TestApp");
        }

        [Fact]
        public void EmailInvalidFeedbackAcceptsOnlyUsableAddresses()
        {
            LiteRegistrationManager lrm = NewManager(Path.Combine(m_folder, "settings.txt"));
            string invalid = new LanguageInfo("en-US").GetEntry("AbCore.AbNewsletterAbo.InvalidEmail");

            Assert.Equal("", lrm.EmailInvalidFeedback("jane.doe@example.com"));
            Assert.Equal(invalid, lrm.EmailInvalidFeedback("jane.doe@example"));
            Assert.Equal(invalid, lrm.EmailInvalidFeedback("jane@mailinator.com"));
        }

        [Fact]
        public void RegistrationIsKeptInTheSettingsFileAndCleared()
        {
            string file = Path.Combine(m_folder, "product", "settings.txt");
            // Each step builds a new manager over the same file, so the assertions check what was
            // written to disk rather than an in-memory dictionary.
            Assert.False(NewManager(file).IsRegistered(true, null, false));

            NewManager(file).DoRegisterInSettingsKeeper();
            Assert.True(NewManager(file).IsRegistered(true, null, false));
            // With lookInSettingsKeeper and askServer both false nothing is checked, so the result
            // is false even while the product is registered.
            Assert.False(NewManager(file).IsRegistered(false, null, false));

            NewManager(file).DoUnRegisterInSettingsKeeper();
            Assert.False(NewManager(file).IsRegistered(true, null, false));
        }

        [Fact]
        public void UserInfoIsStoredAndReadBackInAFolder()
        {
            AbUserInfo fresh = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(null, true, m_folder);
            Assert.False(string.IsNullOrEmpty(fresh.abid));
            // A new user info from an empty folder carries only a generated abid and its email
            // stays null. A read from the file instead gives "" for a missing line.
            Assert.Null(fresh.email);

            fresh.email = "jane.doe@example.com";
            UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(fresh, false, m_folder);
            AbUserInfo read = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(null, true, m_folder);
            Assert.Equal(fresh.abid, read.abid);
            Assert.Equal("jane.doe@example.com", read.email);
        }

        [Fact]
        public void GermanAndEnglishHoldEveryTextOfTheDialog()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "MainWindow.xaml.cs"))) dir = Path.GetDirectoryName(dir);
            string[] keys = Regex.Matches(File.ReadAllText(Path.Combine(dir, "src", "MainWindow.xaml.cs")), "GetEntry\\(\"([^\"]+)\"\\)")
                .Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();
            LanguageInfo german = new LanguageInfo("de-DE");
            LanguageInfo english = new LanguageInfo("en-GB");

            // The dialog's source must use exactly 27 distinct keys. Because GetEntry returns the
            // key itself when it is missing, NotEqual proves that each key has a text in both
            // languages.
            Assert.Equal(27, keys.Length);
            Assert.All(keys, key => Assert.NotEqual(key, german.GetEntry(key)));
            Assert.All(keys, key => Assert.NotEqual(key, english.GetEntry(key)));
            Assert.Equal("Abbrechen", german.GetEntry("AbCore.AlvoVoGUI.Button.Cancel"));
            Assert.Equal("Cancel", english.GetEntry("AbCore.AlvoVoGUI.Button.Cancel"));
            Assert.Equal("No.Such.Key", german.GetEntry("No.Such.Key"));
        }

        [Fact]
        public void DownloadUrlGivesNoAnswerWhenNothingListens()
        {
            Assert.Equal("", InternetTools.DownloadURL("http://127.0.0.1:" + FreePort() + "/checkreg.php"));
        }
    }
}
