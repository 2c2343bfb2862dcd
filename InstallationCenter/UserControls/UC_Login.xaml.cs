/*
 * Runs the sign-in form. The login handler checks an optional captcha and sends the user name and
 * password through the DataLayer login request. It then turns the reply into a message box or, on
 * success, into a Logged event that carries the user name, expiry time and roles. _tryCount counts
 * wrong-credential replies; the third one shows the captcha panel, which then gates every later
 * attempt. Pressing Enter in the password box runs the same handler, and both password-reset paths
 * open a page built from WebServiceRequest.WebServiceUrl. All message text comes through the local
 * FindResource, which falls back to the key itself.
 */
namespace InstallationCenter.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using DataLayer;
    using AlvoMex;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Interaction logic for UC_Login.xaml
    /// </summary>
    public partial class UC_Login
    {
        /// <summary>
        /// Counts USERNAME_PASSWORD_ERROR replies for the lifetime of the control and is not reset
        /// anywhere here, so the captcha panel appears when the count reaches exactly 3.
        /// </summary>
        private int _tryCount = 0;
        /// <summary>
        /// Raised only when the reply reports LoginStatus_e.OK; with no subscriber, a successful
        /// login has no visible effect on this control.
        /// </summary>
        public event LoginEventHandler Logged;

        public delegate void LoginEventHandler(object sender, LoginEventArgs e);
        public UC_Login()
        {
            InitializeComponent();        
        }

        /// <summary>
        /// Hides the inherited FrameworkElement.FindResource with a string version that looks only
        /// in the application resources. A missing key returns the key itself, e.g.
        /// FindResource("LoginFailed") yields "LoginFailed" when no such resource exists, so every
        /// dialog still shows some text.
        /// </summary>
        private string FindResource(string key)
        {
            return Application.Current.Resources.Contains(key) ? Application.Current.Resources[key].ToString() : key;
        }
        /// <summary>
        /// Steps in order: the captcha gate, the mandatory-field check, then one request whose
        /// RequestStatus_e picks a branch; OK and BadRequest replies are split further by the
        /// LoginStatus_e named in the reply.
        /// </summary>
        private void Btn_login_Click(object sender, RoutedEventArgs e)
        {
            // The captcha check is case-insensitive, so "aB3xYz" typed as "AB3XYZ" passes. A wrong
            // entry draws a new captcha and returns before the wait cursor is set or any request
            // is sent.
            if (pnlCaptcha.Visibility == Visibility.Visible && lblCaptcha.Content.ToString().ToLower() != txtCaptcha.Text.ToLower())
            {
                MessageBox.Show(FindResource("InvalidCaptcha"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error);                
                LoadCaptcha();
                txtCaptcha.Focus();
                return;
            }
            // Set only once the captcha gate has passed, and put back to the arrow at the end of
            // the handler.
            Mouse.SetCursor(Cursors.Wait);

            // An empty user name or password stops the attempt: no request is sent and _tryCount
            // is not increased.
            if (txtUserName.Text == string.Empty || txtPassword.Password == string.Empty)
            {
                MessageBox.Show(FindResource("MandatoryField"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
            }
            else
            {
                // Starting value only; the OK/BadRequest branch replaces it with the parsed reply
                // before the inner switch reads it.
                var loginStatus = LoginStatus_e.UNKNOWN_ERROR;
                // Only MeException is caught, with no dialog; after it, control reaches the cursor
                // reset below.
                try
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>()
                {
                    { "username", txtUserName.Text },
                    { "password", txtPassword.Password },
                    { "grant_type", "password" }
                };
                    // The request object comes from the shared WebRequestsDict, so its parameters
                    // are overwritten on each attempt instead of a new request being built.
                    WebServiceRequest login = WebServiceRequest.WebRequestsDict[DataRequest_e.DR_LOGIN];
                    login.SetParameters(parameters);
                    JToken data = null;
                    // Returns only when the reply is in, and the UI waits until then; data
                    // receives the reply body that the OK/BadRequest branch reads.
                    RequestStatus_e requestStatus = login.GetReply(out data);
                    List<string> roles = new List<string>();
                    switch (requestStatus)
                    {
                        // DataLayer gives the login's status from an OK reply and from a 400 one.
                        case RequestStatus_e.OK:
                        case RequestStatus_e.BadRequest:

                            // The reply must name a LoginStatus_e member, such as "BLOCKED", and
                            // carry ExpirationTime; roles is optional. Convert.ToDateTime parses
                            // the expiry with the current culture's date rules.
                            loginStatus = (LoginStatus_e)Enum.Parse(typeof(LoginStatus_e), data["LoginStatus"].ToString());
                            DateTime expTime = Convert.ToDateTime(data["ExpirationTime"].ToString());
                            // When the reply has no roles entry, ?. yields null, so Roles in the
                            // event can be null rather than an empty list.
                            roles = (List<string>)data["roles"]?.ToObject(roles.GetType());

                            switch (loginStatus)
                            {
                                case LoginStatus_e.BLOCKED:
                                    MessageBox.Show(FindResource("UserBlocked"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                                    break;
                                case LoginStatus_e.OK:
                                    if (Logged != null)
                                    {
                                        Logged(this, new LoginEventArgs() { UserName = txtUserName.Text, ExpirationTime = expTime, Roles = roles });
                                    }
                                    break;
                                case LoginStatus_e.USERNAME_PASSWORD_ERROR:
                                    // The count is raised before the dialog. Only the value 3
                                    // loads and shows the captcha; later failures keep the panel
                                    // visible and leave the current captcha text in place.
                                    _tryCount++;
                                    MessageBox.Show(FindResource("UserNamePasswordError"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                                    if (_tryCount == 3)
                                    {
                                        LoadCaptcha();
                                        pnlCaptcha.Visibility = Visibility.Visible;
                                    }
                                    break;
                                case LoginStatus_e.RESET_PASSWORD_REQUIRED:
                                    
                                    // OK opens the reset page through the shell; Cancel does
                                    // nothing more, and the user stays on this form.
                                    MessageBoxResult dialogResult = MessageBox.Show(FindResource("ResetPasswordRequired"), FindResource("ResetPasswordRequiredTitle"), MessageBoxButton.OKCancel, MessageBoxImage.Information);
                                    if (dialogResult == MessageBoxResult.OK)
                                    {
                                        // The URL is built the same way as in
                                        // ForgotPassword_Click.
                                        ProcessStartInfo startInformation = new ProcessStartInfo(string.Format(WebServiceRequest.WebServiceUrl, "boinstallers") + FindResource("ResetPasswordURL"));
                                        startInformation.UseShellExecute = true;
                                        Process.Start(startInformation);
                                    }

                                    break;
                                case LoginStatus_e.INVALID_APP_VERSION:
                                    MessageBoxResult updateResult = MessageBox.Show(FindResource("InvalidVersion"), FindResource("LoginFailed"), MessageBoxButton.OKCancel, MessageBoxImage.Error, MessageBoxResult.None);
                                    if (updateResult == MessageBoxResult.OK)
                                    {
                                        // The URLUpdate resource is opened as given, so a missing
                                        // resource passes the key text itself to Process.Start.
                                        Process.Start(FindResource("URLUpdate"));
                                    }
                                    break;
                                case LoginStatus_e.DELETED:
                                    MessageBox.Show(FindResource("DELETED"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                                    break;
                                case LoginStatus_e.LOG_EXPIRED:
                                    MessageBox.Show(FindResource("LOG_EXPIRED"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                                    break;
                                case LoginStatus_e.UNKNOWN_ERROR:
                                    MessageBox.Show(FindResource("UNKNOWN_ERROR"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                                    break;
                                case LoginStatus_e.CONNECTION_ERROR:
                                    MessageBox.Show(FindResource("CONNECTION_ERROR"), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                                    break;
                                default:
                                    // This fallback shows the request status code, not the login
                                    // status, so an unknown login status is reported with the reply's
                                    // status code.
                                    MessageBox.Show(string.Format(FindResource("GeneralError"), (int)requestStatus), FindResource("LoginFailed"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                                    break;
                            }
                            break;

                        // These are failures of the request itself; each dialog formats its
                        // resource text with the numeric RequestStatus_e value.
                        case RequestStatus_e.INVALID_DB:
                            MessageBox.Show(string.Format(FindResource("DBError"), (int)requestStatus), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                            break;
                        case RequestStatus_e.INVALID_PARAMETER:
                            MessageBox.Show(string.Format(FindResource("ParameterError"), (int)requestStatus), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                            break;
                        case RequestStatus_e.INVALID_REPLY:
                            MessageBox.Show(string.Format(FindResource("ReplyError"), (int)requestStatus), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                            break;
                        case RequestStatus_e.INVALID_REQUEST:
                            MessageBox.Show(string.Format(FindResource("RequestError"), (int)requestStatus), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                            break;
                        default:
                            MessageBox.Show(string.Format(FindResource("GeneralError"), (int)requestStatus), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error,MessageBoxResult.None);
                            break;
                    }
                }
                catch (MeException)
                {
                }
            }

            // MessageBox.Show is modal, so this runs only after any dialog above has been closed.
            Mouse.SetCursor(Cursors.Arrow);
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter submits through the same handler, captcha gate included; other keys pass
            // through untouched.
            if (e.Key == Key.Return)
            {
                Btn_login_Click(sender, new RoutedEventArgs());
            }
        }
        /// <summary>
        /// Builds 6 or 7 characters, since Random.Next's upper bound is exclusive, from digits and
        /// letters of both cases, and shows them in lblCaptcha.
        /// </summary>
        private void LoadCaptcha()
        {
            Random rnd = new Random();
            int passwordLength = rnd.Next(6, 8); // random length for captcha between 6-7 chars
            string captcha = "";
            var i = 0;
            while (true)
            {
                // Draws from 48..122 and keeps only 48-57, 65-90 and 97-122, i.e. '0'-'9', 'A'-'Z'
                // and 'a'-'z'. A draw such as 60 ('<') is discarded and does not count toward the
                // length.
                int ascii = rnd.Next(48, 123);
                if ((ascii >= 48 && ascii <= 57) || (ascii >= 65 && ascii <= 90) || (ascii >= 97 && ascii <= 122)) 
                {   
                    captcha = captcha + ((char)ascii).ToString();
                    i++;
                    if (i == passwordLength) break;
                }
            }
            lblCaptcha.Content = captcha;
        }

        /// <summary>
        /// Draws a new captcha without changing the panel's visibility or _tryCount.
        /// </summary>
        private void refreshCaptcha_Click(object sender, RoutedEventArgs e)
        {
            LoadCaptcha();
        }

        private void ForgotPassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // WebServiceUrl is used as a format string whose placeholder takes "boinstallers",
                // and the ResetPasswordURL resource text is appended after it.
                var url = string.Format(WebServiceRequest.WebServiceUrl, "boinstallers") + FindResource("ResetPasswordURL");
                
                // If the built string is not a well-formed absolute URI, the ForgotPasswordInfo
                // text is shown and nothing is opened.
                if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    ProcessStartInfo startInformation = new ProcessStartInfo(url);
                    startInformation.UseShellExecute = true;
                    Process.Start(startInformation);                    
                }
                else
                {
                    MessageBox.Show(FindResource("ForgotPasswordInfo"), FindResource("Info"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception)
            {
                // Any exception while building or opening the link, including Process.Start
                // failing, ends in the CannotOpenLink dialog.
                MessageBox.Show(FindResource("CannotOpenLink"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
