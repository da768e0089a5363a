/*
 * Talks to a registration server over HTTP GET and records the outcome as a "Registered" value in
 * a SettingsKeeper. Every server call goes through Ask, which builds a query string and trims and
 * lowercases the body; the body is "" when no answer came. Registration is recorded only after the
 * server's answer contains "true", either for an unlock code in Register or for an e-mail in
 * IsRegistered. The constructor reads the shared user info once, so UserInfo holds a freshly
 * generated abid when none is stored.
 */
using System;
using AlbeLix.Internet;
using AlbeLix.Other;
using CalviRa;
using ZenviRio;

namespace AlvoVo
{
    /// <summary>
    /// Registers a product with the maker's registration server and keeps the registration in the product's settings.
    /// </summary>
    public class LiteRegistrationManager
    {
        private const string RegisteredKey = "Registered";
        private readonly SettingsKeeper m_settingsKeeper;
        private readonly LanguageInfo m_lang;
        private readonly string m_appName;

        /// <summary>
        /// The base address of the registration server.
        /// </summary>
        public string ApiUrl { get; set; }

        public AbUserInfo UserInfo { get; set; }

        public LiteRegistrationManager(SettingsKeeper settingsKeeper, LanguageInfo lang, string appName)
        {
            ApiUrl = "https://www.vendor.example/";
            m_settingsKeeper = settingsKeeper;
            m_lang = lang;
            m_appName = appName;
            UserInfo = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(null, true, null);
        }

        /// <summary>
        /// Arguments must come in name, value pairs, and only the values are escaped. For example,
        /// Ask("checkreg.php", "code", "AB 1", "app", "X") requests ApiUrl +
        /// "checkreg.php?code=AB%201&amp;app=X".
        /// </summary>
        private string Ask(string call, params string[] namesAndValues)
        {
            string url = ApiUrl + call;
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                url += (i == 0 ? "?" : "&") + namesAndValues[i] + "=" + Uri.EscapeDataString(namesAndValues[i + 1] ?? string.Empty);
            }
            // Because the answer is lowercased, the switch and Contains checks below compare
            // against lowercase words only.
            return InternetTools.DownloadURL(url).Trim().ToLower();
        }

        public bool IsRegisteredInNewsletter(string email)
        {
            return Ask("k/api.do", "action", "isActive", "email", email).Contains("true");
        }

        public bool CallCheckRegPhp(string email, string appName)
        {
            return Ask("checkreg.php", "email", email, "app", appName).Contains("true");
        }

        public RegistrationCodeQualifier RequestRegistrationEmailWithActivationLink(AbUserInfo user)
        {
            string answer = Ask("k/api.do", "action", "requestActivation", "email", user.email, "abid", user.abid, "app", m_appName);
            switch (answer)
            {
                case "okay": return RegistrationCodeQualifier.Okay;
                case "valid": return RegistrationCodeQualifier.Valid;
                // DownloadURL gives "" on a failed request, so an empty answer means the server
                // was not reached.
                case "": return RegistrationCodeQualifier.NeedInternetAccess;
                default: return RegistrationCodeQualifier.Invalid;
            }
        }

        /// <summary>
        /// Registers the product with an unlock code, when the server confirms it.
        /// </summary>
        public bool Register(string code)
        {
            // A blank code never reaches the server.
            if (string.IsNullOrWhiteSpace(code) || !Ask("checkreg.php", "code", code.Trim(), "app", m_appName).Contains("true"))
            {
                return false;
            }
            DoRegisterInSettingsKeeper();
            return true;
        }

        public void DoRegisterInSettingsKeeper()
        {
            m_settingsKeeper.SetValue(RegisteredKey, "true");
        }

        public void DoUnRegisterInSettingsKeeper()
        {
            m_settingsKeeper.SetValue(RegisteredKey, "false");
        }

        public bool IsRegistered(bool lookInSettingsKeeper, string email, bool askServer)
        {
            if (lookInSettingsKeeper && m_settingsKeeper.GetValue(RegisteredKey) == "true")
            {
                return true;
            }
            // The server is asked with the given e-mail, or the stored user's e-mail when it is
            // null. A yes is written to the settings, so later calls with lookInSettingsKeeper
            // succeed without the server.
            if (askServer && CallCheckRegPhp(email ?? UserInfo.email, m_appName))
            {
                DoRegisterInSettingsKeeper();
                return true;
            }
            return false;
        }

        /// <summary>
        /// "" for a usable address; otherwise the text that says it is not.
        /// </summary>
        public string EmailInvalidFeedback(string email)
        {
            if (!InternetTools.IsEmailValidRegex(email) || InternetTools.IsEmailSpam(email))
            {
                return m_lang.GetEntry("AbCore.AbNewsletterAbo.InvalidEmail");
            }
            return string.Empty;
        }
    }
}
