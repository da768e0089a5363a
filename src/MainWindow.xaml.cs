/*
 * Collects an email address and drives product activation for it. On load, and again when Register
 * is clicked, thread-pool work asks the registration manager and web endpoints whether the address
 * is already known or licensed, then posts every UI change back through the application
 * dispatcher. If neither check succeeds, an activation-link email is requested and a timer polls
 * CallCheckRegPhp every two seconds until the server reports the registration. A static cancel
 * flag and the textHasChanged flag let background work stop or drop stale results. Success sets
 * RegistrationValid and closes the window four seconds later; an unlock code can be entered
 * instead.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using AlvoVo;
using CalviRa;
using ZenviRio;
using AlbeLix.Internet;
using AlbeLix.Other;

namespace DrameLin
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Base address; the constructor appends a path to it to build ApiUrl.
        /// </summary>
        private const string AbApiUrl = "https://www.vendor.example/";
        public string ApiUrl;
        private LanguageInfo m_lang;
        private SettingsKeeper m_settingsKeeper;
        private LiteRegistrationManager m_lrm;
        private string m_appName;
        /// <summary>
        /// Calls CallCheckRegPhp(object) every 2000 ms once an activation email has been requested;
        /// it is paused with Change(Infinite, Infinite) on success or cancel rather than disposed.
        /// </summary>
        private Timer pollingTimer;
        /// <summary>
        /// Created by ShowRegisteredSuccessfully; its first tick, after 4000 ms, stops it and
        /// closes the window.
        /// </summary>
        private Timer closeMeTimer;

        /// <summary>
        /// User whose email the checks send; it starts as the manager's stored user info and is
        /// replaced by a new object holding the typed email when Register is clicked.
        /// </summary>
        private AbUserInfo CurrentUser;

        /// <summary>
        /// Becomes true only through ShowRegisteredSuccessfully or an accepted unlock code, so
        /// callers can read the outcome after the window closes.
        /// </summary>
        public bool RegistrationValid { get; set; }

        /// <summary>
        /// Static, so all instances share it; DoCancel and CloseCommand set it, background steps
        /// test it between network calls, and the next Register click or CallCheckRegPhp resets it
        /// to false.
        /// </summary>
        private static bool cancel;
	    /// <summary>
	    /// Set when the email box loses focus; until then typing does not run the email validation.
	    /// </summary>
	    private bool m_emailTextLostFocusFirstTime;
        /// <summary>
        /// Set by every edit of the email box; the automatic lookup started on load skips or drops
        /// its results once this is true, so an answer for an older address cannot overwrite what
        /// the user is typing.
        /// </summary>
        private bool textHasChanged;

        public MainWindow(LiteRegistrationManager lrm, LanguageInfo lang, SettingsKeeper settingsKeeper, string appName, string prefilledEmailAddress = null)
        {
            ApiUrl = AbApiUrl + "/checkreg.php";
            m_appName = appName;
            RegistrationValid = false;
            m_lrm = lrm;
            m_lang = lang;
            m_settingsKeeper = settingsKeeper;
            CurrentUser = m_lrm.UserInfo;
            // InitializeComponent must run before InitLanguage and the visibility lines, because
            // they use the named XAML elements it creates.
            InitializeComponent();
            InitLanguage();
            // Progress, code entry, check icon and cancel button stay hidden until a registration
            // run needs them.
            circularProgressBar.Visibility = Visibility.Hidden;
            gridUnlockCode.Visibility = Visibility.Hidden;
            imageCheckIcon.Visibility = Visibility.Hidden;
            buttonCancel.Visibility = Visibility.Hidden;
            
            // A prefilled address is shown here, but Grid_Loaded replaces it when the stored user
            // already has an email.
            if (!string.IsNullOrEmpty(prefilledEmailAddress))
            {
                m_email.Text = prefilledEmailAddress;
            }
            this.MouseMove += (sender, e) => this.Cursor = ((UserControl) this.Resources["CursorSmallHand"]).Cursor;

            // Pressing the left button anywhere starts DragMove, so the whole window acts as a
            // drag handle while the grab-hand cursor is shown.
            this.MouseLeftButtonDown += (sender, e) =>
            {
                this.Cursor = ((UserControl) this.Resources["CursorGrabHand"]).Cursor;
                this.DragMove();
            };
            this.MouseLeftButtonUp += (sender, e) => this.Cursor = ((UserControl) this.Resources["CursorSmallHand"]).Cursor;

        }

	    /// <summary>
	    /// Runs after layout, when the controls exist and the stored email can be applied.
	    /// </summary>
	    private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(CurrentUser.email))
            {
                // Setting Text raises TextChanged, which sets textHasChanged, so the flag is reset
                // below before the automatic lookup starts.
                m_email.Text = CurrentUser.email;
            }

            textBlockFeedback.Text = string.Empty;

            m_headingRegisterBig.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Window.Title");
            m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.Intro");

            textHasChanged = false;
            LookForPreviousRegistration(CurrentUser.email);
        }


        /// <summary>
        /// Looks up the stored address without user action: newsletter membership first, then the
        /// licence check through CallCheckRegPhp.
        /// </summary>
        private void LookForPreviousRegistration(string email)
        {
            // A blank address, one failing the regex, one flagged as spam, or an edit already made
            // by the user skips the lookup and restores the intro text.
            if (
                textHasChanged // user was too fast....
                || string.IsNullOrWhiteSpace(email)
                || !InternetTools.IsEmailValidRegex(email)
                || InternetTools.IsEmailSpam(email)
                )
            {
                if (m_infoText != null)
                {
                    m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.Intro");
                }
                return;
            }

            // Both checks are network calls, so they run on a pool thread, and textHasChanged is
            // read again before each dispatch because typing may have started meanwhile.
            ThreadPool.QueueUserWorkItem(state =>
            {
                // A known newsletter address goes straight to the success view without saving the
                // user info again.
                if (m_lrm.IsRegisteredInNewsletter(email))
                {
                    if (!textHasChanged)
                    {
                        Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                        {
                            if (m_infoText != null)
                            {
                                m_infoText.Visibility = Visibility.Visible;
                                m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Success.KnownCustomer");
                            }

                            ShowRegisteredSuccessfully(true, false);
                        }));
                    }
                }
                else if (!textHasChanged && CallCheckRegPhp(true)) // if not known, use api to look if email is whitelisted for product...
                {
                    if (!textHasChanged)
                    {
                        Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                        {
                            if (m_infoText == null || textBlockFeedback == null)
                            {
                                return;
                            }

                            m_infoText.Visibility = Visibility.Visible;
                            m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Success.AlreadyRegisteredForProduct");
                            textBlockFeedback.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Success.AlreadyRegisteredForProduct");
                        }));
                    }
                }
            });
        }

        /// <summary>
        /// Fills each caption from the language entries; the intro text set here is later replaced
        /// by Grid_Loaded.
        /// </summary>
        private void InitLanguage()
        {
            Title = m_lang.GetEntry("AbCore.AlvoVoGUI.Window.Title");
            m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.Intro.CheckingForAutomaticInternetActivation");
            m_emailText.Text = m_lang.GetEntry("AbCore.AbNewsletterAbo.EmailText");
            m_registerButtonNew.Content = m_lang.GetEntry("AbCore.AlvoVoGUI.Button.Register"); 
            buttonCode.Content = m_lang.GetEntry("AbCore.AlvoVoGUI.Button.RegisterUsingKey");
            textBlockFeedback.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.WaitingUntilOpenMailClick");
            m_unlockCodeText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.Code");
            m_unlockingText.Inlines.Clear();
            m_unlockingText.Inlines.Add(m_lang.GetEntry("AbCore.AlvoVoGUI.Label.UnlockingTextRequestSupport"));
            buttonCancel.Content = m_lang.GetEntry("AbCore.AlvoVoGUI.Button.Cancel");

            // Inlines are cleared first so the language text replaces any text set in XAML instead
            // of being appended.
            hyperlink_NoInternetConnection.Inlines.Clear();
            hyperlink_NoInternetConnection.Inlines.Add(m_lang.GetEntry("AbCore.AlvoVoGUI.Link.NoInternetConnection"));


            
            AgbCheckBox.Content = m_lang.GetEntry("AbCore.AlvoVoGUI.Checkbox.Terms");

            Run link1 = new Run(m_lang.GetEntry("AbCore.AlvoVoGUI.Link.Terms"));
            hyperlink_AGB.Inlines.Clear();
            hyperlink_AGB.Inlines.Add(link1);
            
            Run link2 = new Run(m_lang.GetEntry("AbCore.AlvoVoGUI.Link.PrivacyPolicy"));
            hyperlink_Privacy.Inlines.Clear();
            hyperlink_Privacy.Inlines.Add(link2);
        }

        public bool IsRegistered()
        {
            return m_lrm.IsRegistered(true, null, true);
        }

        /// <summary>
        /// Order: validate the email and show feedback, require the terms box, then run the
        /// background registration chain.
        /// </summary>
        private void m_registerButton_Click(object sender, RoutedEventArgs e)
        {
            // Clears a cancel left over from an earlier run so the new chain is not stopped at its
            // first check.
            cancel = false;

            if (!CheckIsEmailOkayAndSetFeedback(true)) return;

            if (AgbCheckBox.IsChecked != true)
            {
                textBlockFeedback.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.TermsWarning");
                return;
            }

            if (m_registerButtonNew.IsEnabled)
            {
                // The new user keeps the manager's abid but takes the email from the box; the
                // background steps read this object.
                CurrentUser = new AbUserInfo
                {
                    abid = m_lrm.UserInfo.abid,
                    email = m_email.Text
                };

                // Input is locked and cancel plus progress are shown while the background chain
                // runs; DoCancel restores them.
                disableControls();
                buttonCancel.Visibility = Visibility.Visible;
                this.Cursor = Cursors.Wait; 
                circularProgressBar.Visibility = Visibility.Visible;
                gridUnlockCode.Visibility = Visibility.Hidden;
                m_unlockCode.Visibility = Visibility.Visible;
                m_infoText.Visibility = Visibility.Hidden;

                // Chain: isActive query, then CallCheckRegPhp, then an activation-link request,
                // each reached only when the previous one fails, with cancel checked before each
                // network step.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    if (cancel) return;
                    string url = String.Concat("https://vendor.example/", "k/api.do?action=isActive", "&", "email=", Uri.EscapeDataString(CurrentUser.email));
                    string answer = InternetTools.DownloadURL(url);
                    // A null or empty answer counts as a network failure: the failure text is
                    // shown and DoCancel re-enables the controls.
                    if (string.IsNullOrEmpty(answer))
                    {
                        Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                        {
                            textBlockFeedback.Text = m_lang.GetEntry("AbCore.AbBugReporter.failure");
                            DoCancel();
                        }));
                        return;
                    }

                    // Case-insensitive containment test, so " TRUE\n" and any longer text
                    // containing "true" both count as active.
                    if (answer.Trim().ToLower().Contains("true"))
                    {

                        Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                        {
                            // Stores the typed email in the manager's user info and file before
                            // showing success.
                            SaveUpdatedUserInfoToFile();
                            ShowRegisteredSuccessfully(true, false);
                            
                            m_infoText.Visibility = Visibility.Visible;
                            m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Success.KnownCustomer");
                        }));
                    }
                    else
                    {
                        if (cancel) return;
                        if (CallCheckRegPhp(true))
                        {
                            Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                            {
                                m_infoText.Visibility = Visibility.Visible;
                                m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Success.AlreadyRegisteredForProduct");
                                textBlockFeedback.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Success.AlreadyRegisteredForProduct");
                            }));
                        }
                        else
                        {
                            if (cancel) return;
                            RegistrationCodeQualifier qualifier = m_lrm.RequestRegistrationEmailWithActivationLink(CurrentUser);
                            Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                            {
                                // Okay and Valid both fall through to saving the user info and
                                // starting the 2-second poll; NeedInternetAccess and every other
                                // value save the email and return without polling.
                                if (qualifier == RegistrationCodeQualifier.Okay)
                                {
                                    ShowRegisteredSuccessfully(true, false);
                                }
                                else
                                {
                                    if (qualifier == RegistrationCodeQualifier.Valid)
                                    {
                                        MessageBox.Show(m_lang.GetEntry("AbCore.AlvoVoGUI.RequestValid.Notify"));
                                        m_infoText.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.RequestValid.Notify");
                                    }
                                    else
                                    {
                                        if (qualifier == RegistrationCodeQualifier.NeedInternetAccess)
                                        {
                                            textBlockFeedback.Text = m_lang.GetEntry("AbCore.AbNewsletterAbo.NeedInternetAccessToRegister");
                                            SaveUpdatedUserInfoToFile();
                                            return;
                                        }

                                        SaveUpdatedUserInfoToFile();
                                        MessageBox.Show(m_lang.GetEntry("AbCore.AlvoVoGUI.RequestInvalid") + "\n" + m_lang.GetEntry("AbCore.AlvoVoGUI.SupportEmail"));
                                        return;
                                    }
                                }
                                SaveUpdatedUserInfoToFile();
                                // The callback runs on a pool thread, first after 2000 ms and then
                                // every 2000 ms, until CallCheckRegPhp or DoCancel pauses it.
                                pollingTimer = new Timer(CallCheckRegPhp, null, 2000, 2000);
                            }));
                        }
                    }
                });
            }
            else
            {
                MessageBox.Show(m_lang.GetEntry("AbCore.AbNewsletterAbo.InvalidEmail"));
            }
            // Runs as soon as the work is queued, not when the background chain finishes.
            this.Cursor = Cursors.Arrow;
        }

        
        /// <summary>
        /// Disabling innerGrid also disables every control inside it.
        /// </summary>
        private void disableControls()
        {
            m_registerButtonNew.IsEnabled = false;
            innerGrid.IsEnabled = false;
            AgbCheckBox.IsEnabled = false;
        }
        private void enableControls()
        {
            m_registerButtonNew.IsEnabled = true;
            innerGrid.IsEnabled = true;
            AgbCheckBox.IsEnabled = true;
        }


        /// <summary>
        /// Without an argument, only the email of the manager's user info is updated from the box;
        /// with one, the whole object is replaced. Both cases then write the user info through
        /// UserInfoHelper.
        /// </summary>
        private void SaveUpdatedUserInfoToFile(AbUserInfo ui = null)
        {
            if (ui == null)
            {
                m_lrm.UserInfo.email = m_email.Text;
            }
            else
            {
                m_lrm.UserInfo = ui;
            }

            UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(m_lrm.UserInfo, false, null);
        }

        /// <summary>
        /// Matches the TimerCallback signature so pollingTimer can call the check, passing false.
        /// </summary>
        public void CallCheckRegPhp(object state)
        {
            CallCheckRegPhp(false);
        }


        /// <summary>
        /// Frage bei dem Server des Shops an, ob das Produkt bereits registriert ist. Wenn ja,
        /// wird das Produkt lizensiert.
        /// </summary>
        public bool CallCheckRegPhp(bool firstCall)
        {
            // After a cancel the server is not contacted; the poll is paused and cancel reset on
            // the UI thread, and false is returned so callers stop their chain.
            if (cancel)
            {
                Application.Current.Dispatcher.BeginInvoke((ThreadStart)(() =>
                {
                    if (pollingTimer != null)
                    {
                        pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                    cancel = false;
                }));

                return false;
                
            }


            // With no current user the result stays false.
            bool successfullyRegistered = false;
            if (CurrentUser != null)
            {
                successfullyRegistered = m_lrm.CallCheckRegPhp(CurrentUser.email, m_appName);
            }

           
            // On success the poll pause and the success view are posted to the UI thread, because
            // this also runs on timer and pool threads.
            if (successfullyRegistered)
            {
                Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                {
                    if (pollingTimer != null)
                    {
                        pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    }

                    ShowRegisteredSuccessfully(true, true);
                }));
            }
            // The returned value lets the background chains decide whether to go on to the next
            // step.
            return successfullyRegistered;
        }

        /// <summary>
        /// Switches to the finished state: RegistrationValid is set, progress and code entry are
        /// hidden, the check icon and thanks text are shown, registration is optionally recorded in
        /// the settings keeper, and the close timer starts.
        /// </summary>
        private void ShowRegisteredSuccessfully(bool setRegisteredInSettingsKeeper, bool addToNewsletter)
        {
            RegistrationValid = true;
            if (buttonCancel != null) buttonCancel.Visibility = Visibility.Hidden;
            if (circularProgressBar != null) circularProgressBar.Visibility = Visibility.Hidden;
            if (gridUnlockCode != null) gridUnlockCode.Visibility = Visibility.Hidden;
            if (imageCheckIcon != null) imageCheckIcon.Visibility = Visibility.Visible;
            if (textBlockFeedback != null) textBlockFeedback.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.ThanksForActivating");
            if (setRegisteredInSettingsKeeper && m_lrm != null)
            {
                m_lrm.DoRegisterInSettingsKeeper();
            }
            if (gridUnlockCode != null) gridUnlockCode.Visibility = Visibility.Hidden;
            // The timer fires on a pool thread, so closeMeTimerTick closes the window through the
            // dispatcher.
            closeMeTimer = new Timer(closeMeTimerTick, null, 4000, 4000);
        }

        private void closeMeTimerTick(object state)
        {
            Application.Current.Dispatcher.BeginInvoke((ThreadStart)(() =>
           {
               // The timer is paused before Close so a later tick does not try to close the window
               // again.
               closeMeTimer.Change(Timeout.Infinite, Timeout.Infinite);
               Close();
           }));
        }

        /// <summary>
        /// Checks the trimmed code synchronously on the UI thread; on success the window closes
        /// right away instead of showing the success view.
        /// </summary>
        private void m_unlockButton_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait; 
            bool success = m_lrm.Register(m_unlockCode.Text.Trim());
            if (!success)
            {
                MessageBox.Show(m_lang.GetEntry("AbCore.AlvoVoGUI.Message.Code.Invalid"));
            }
            else
            {
                MessageBox.Show(m_lang.GetEntry("AbCore.AlvoVoGUI.Message.Code.Valid"));
                RegistrationValid = true;
                Close();
            }
            this.Cursor = Cursors.Arrow; 
        }

        /// <summary>
        /// Once the box has lost focus, every later edit runs the validation.
        /// </summary>
        private void m_email_TextChanged(object sender, TextChangedEventArgs e)
        {
            textHasChanged = true;
            if (m_emailTextLostFocusFirstTime)
            {
                CheckIsEmailOkayAndSetFeedback();
            }
            // An empty box also keeps the button enabled, so a click reaches
            // CheckIsEmailOkayAndSetFeedback and shows its message.
            m_registerButtonNew.IsEnabled = InternetTools.IsEmailValidRegex(m_email.Text) || String.IsNullOrEmpty(m_email.Text);
        }

        /// <summary>
        /// The manager returns feedback text for an invalid email; blank or whitespace means valid.
        /// </summary>
        private bool CheckIsEmailOkayAndSetFeedback(bool whileButtonPressed = false)
        {
            string invalidFeedback = m_lrm.EmailInvalidFeedback(m_email.Text);
            bool emailOkay = String.IsNullOrWhiteSpace(invalidFeedback);
            // Only a button press writes the feedback, clearing it when valid, and moves keyboard
            // focus back to the email box on failure.
            if (whileButtonPressed)
            {
                textBlockFeedback.Text = invalidFeedback;
                if (!emailOkay)
                {
                    Keyboard.Focus(m_email);
                }
            }
            return emailOkay;
        }


        /// <summary>
        /// Replaces the link and progress ring with the unlock-code entry.
        /// </summary>
        private void m_text_MouseUp(object sender, RoutedEventArgs e)
        {
            m_link.Visibility = Visibility.Hidden;
            circularProgressBar.Visibility = Visibility.Hidden;
            gridUnlockCode.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// On an accepted code, shows the success view, which closes the window after four seconds.
        /// </summary>
        private void buttonCode_Click(object sender, RoutedEventArgs e)
        {
            if (m_lrm.Register(m_unlockCode.Text))
            {
                textBlockFeedback.Text = m_lang.GetEntry("AbCore.AlvoVoGUI.Label.UnlockingText");
                ShowRegisteredSuccessfully(true, false);
            }
        }



        /// <summary>
        /// Clicking the heading removes the registration from the settings keeper.
        /// </summary>
        private void m_headingRegister_MouseUp(object sender, MouseButtonEventArgs e)
        {
            m_lrm.DoUnRegisterInSettingsKeeper();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DoCancel();
        }

        /// <summary>
        /// Setting cancel makes pending background steps return at their next check; a network call
        /// already running still finishes.
        /// </summary>
        private void DoCancel()
        {
            cancel = true;
            if (pollingTimer != null)
            {
                pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            enableControls();
            buttonCancel.Visibility = Visibility.Hidden;
            this.Cursor = Cursors.Arrow;
            circularProgressBar.Visibility = Visibility.Hidden;

            // Shows the link again so the user can switch to unlock-code entry after cancelling.
            m_link.Visibility = Visibility.Visible;
        }

        private void m_email_LostFocus(object sender, RoutedEventArgs e)
        {
            m_emailTextLostFocusFirstTime = true;
        }

        /// <summary>
        /// Cultures whose string starts with "de" get one contact page; all others get the other.
        /// </summary>
        private void m_unlockingText_MouseUp(object sender, EventArgs e)
        {
            InternetTools.OpenURL(m_lang.LanguageCultureString.StartsWith("de") ? "http://www.vendor.example/kontakt.php" : "http://www.vendor-global.example/kontakt.php");
        }

        /// <summary>
        /// Each read returns a new command; executing it sets cancel so background steps stop, then
        /// closes the window.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new InternalDelegateCommand(param =>
                    {
                        cancel = true;
                        Close();
                    });
            }
        }

        private void hyperlink_AGB_Click(object sender, RoutedEventArgs e)
        {
            InternetTools.OpenURL(m_lang.LanguageCultureString.StartsWith("de") ? "http://www.vendor.example/agb" : "https://shop.vendor-global.example/agb");
        }

        private void hyperlink_Privacy_Click(object sender, RoutedEventArgs e)
        {
            InternetTools.OpenURL(m_lang.LanguageCultureString.StartsWith("de") ? "http://www.vendor.example/privacy" : "https://shop.vendor-global.example/privacy");
        }
    }

    /// <summary>
    /// Minimal ICommand wrapping delegates: without a predicate the command can always execute, and
    /// CanExecuteChanged is raised only through RaiseCanExecuteChanged.
    /// </summary>
    public class InternalDelegateCommand : ICommand
    {
        readonly Predicate<object> _canExecute;
        readonly Action<object> _execute;

        public event EventHandler CanExecuteChanged;

        
        public InternalDelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public InternalDelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this._execute = execute;
            this._canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return (_canExecute == null) ? true : _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            // The null check avoids a NullReferenceException when nothing has subscribed.
            if (CanExecuteChanged != null) CanExecuteChanged(this, EventArgs.Empty);
        }
    }

}
