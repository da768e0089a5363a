/*
 * Static helpers for e-mail addresses and plain HTTP: a format check by regular expression, a
 * lookup of the address's domain in a fixed list of throw-away domains, a GET that turns web
 * errors into an empty string, and starting a URL with Process.Start. None of them keeps any state
 * beyond the constant domain list.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace AlbeLix.Internet
{
    public static class InternetTools
    {
        private static readonly string[] ThrowAwayDomains =
        {
            "mailinator.com", "guerrillamail.com", "sharklasers.com", "10minutemail.com", "yopmail.com",
            "trashmail.com", "trashmail.de", "wegwerfmail.de", "temp-mail.org", "dispostable.com"
        };

        public static bool IsEmailValidRegex(string email)
        {
            return email != null && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s.]{2,}$");
        }

        /// <summary>
        /// True for an address at a throw-away mail domain.
        /// </summary>
        public static bool IsEmailSpam(string email)
        {
            // Takes the text after the last '@', or the whole string when there is none. Only
            // exact lowercase matches count, so subdomains of listed domains are not flagged.
            string domain = email == null ? string.Empty : email.Trim().Split('@').Last().ToLowerInvariant();
            return ThrowAwayDomains.Contains(domain);
        }

        /// <summary>
        /// HTTP GET; the body of the answer, or an empty string when there is none.
        /// </summary>
        public static string DownloadURL(string url)
        {
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    return client.DownloadString(url);
                }
            }
            catch (WebException)
            {
                // WebClient also throws WebException for error statuses such as 404, so those give
                // "" as well, and callers read "" as no answer.
                return string.Empty;
            }
        }

        public static void OpenURL(string url)
        {
            Process.Start(url);
        }
    }
}
