using System;
using System.Globalization;
using System.IO;
using System.Windows;
using AlvoVo;
using CalviRa;
using ZenviRio;

namespace DrameLin.Example
{
    /// <summary>
    /// A product's part: creates what the dialog needs, shows it, then reports whether the product is registered.
    /// The first argument, when given, is the registration server's address.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            const string appName = "DrameLin.Example";
            SettingsKeeper settingsKeeper = new SettingsKeeper(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appName, "settings.txt"));
            LanguageInfo lang = new LanguageInfo(CultureInfo.CurrentUICulture.Name);
            LiteRegistrationManager lrm = new LiteRegistrationManager(settingsKeeper, lang, appName);
            if (args.Length > 0)
            {
                lrm.ApiUrl = args[0];
            }

            MainWindow window = new MainWindow(lrm, lang, settingsKeeper, appName);
            new Application().Run(window);
            Console.WriteLine("RegistrationValid: " + window.RegistrationValid);
        }
    }
}
