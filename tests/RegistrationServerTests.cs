/*
 * Runs LiteRegistrationManager against the HTTP server from stubs/, started on a free loopback
 * port for each test, with its own settings file in the temp folder. That server never confirms a
 * registration, so these tests cover only the refusals, the answers to activation requests, and
 * the case with no server.
 */
using System;
using System.IO;
using System.Net;
using AlbeLix.Other;
using AlvoVo;
using CalviRa;
using Xunit;
using ZenviRio;

namespace DrameLin.Tests
{
    /// <summary>
    /// LiteRegistrationManager, as the dialog calls it, against the stand-in registration server in stubs/.
    /// </summary>
    public class RegistrationServerTests : IDisposable
    {
        private readonly HttpListener m_server;
        private readonly string m_settingsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
        private readonly LiteRegistrationManager m_lrm;

        public RegistrationServerTests()
        {
            string url = "http://127.0.0.1:" + LibraryTests.FreePort() + "/";
            m_server = RegistrationServer.Program.Start(url);
            m_lrm = new LiteRegistrationManager(new SettingsKeeper(m_settingsFile), new LanguageInfo("en-US"), "TestApp") { ApiUrl = url };
        }

        public void Dispose()
        {
            // Stopping the listener ends its background loop, whose exception is swallowed once
            // IsListening is false.
            m_server.Stop();
            File.Delete(m_settingsFile);
        }

        [Fact]
        public void ActivationRequestIsTakenForAnAddressOnly()
        {
            Assert.Equal(RegistrationCodeQualifier.Valid,
                m_lrm.RequestRegistrationEmailWithActivationLink(new AbUserInfo { abid = "42", email = "jane.doe@example.com" }));
            Assert.Equal(RegistrationCodeQualifier.Invalid,
                m_lrm.RequestRegistrationEmailWithActivationLink(new AbUserInfo { abid = "42" }));
        }

        [Fact]
        public void TheServerConfirmsNoRegistration()
        {
            Assert.False(m_lrm.IsRegisteredInNewsletter("jane.doe@example.com"));
            Assert.False(m_lrm.CallCheckRegPhp("jane.doe@example.com", "TestApp"));
            Assert.False(m_lrm.Register("ABCD-1234"));
            // The settings file starts empty and the server answers "false", so neither source
            // registers the product.
            Assert.False(m_lrm.IsRegistered(true, "jane.doe@example.com", true));
        }

        [Fact]
        public void NoServerMeansNeedInternetAccess()
        {
            // Pointing ApiUrl at a port with no listener makes DownloadURL fail and return "",
            // which maps to NeedInternetAccess.
            m_lrm.ApiUrl = "http://127.0.0.1:" + LibraryTests.FreePort() + "/";
            Assert.Equal(RegistrationCodeQualifier.NeedInternetAccess,
                m_lrm.RequestRegistrationEmailWithActivationLink(new AbUserInfo { abid = "42", email = "jane.doe@example.com" }));
        }
    }
}
