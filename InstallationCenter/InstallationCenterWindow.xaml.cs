using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlvoMex;
using Apps;
using DataLayer;
using InstallationCenter.Classes;
using Newtonsoft.Json.Linq;
using SOLSANEX.SharedModels;

namespace InstallationCenter
{
    /// <summary>
    /// The Installation Center: server and language, the login, then the tools the user's roles
    /// allow, each opened with the data gathered here.
    /// </summary>
    public partial class InstallationCenterWindow : Window
    {
        private string _userName;

        public InstallationCenterWindow()
        {
            InitializeComponent();
            this.ucApps.ICWindow = this;
            this.ucSiteSelection.cb_SiteSelection.SelectionChanged += SiteSelection_Changed;
        }

        /// <summary>
        /// The server is set before the first request, since DataLayer builds its requests with
        /// the URLs of that moment. With several servers in MEConfigs.json the user picks one, and
        /// picking none ends the program; without servers DataLayer keeps its own URLs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.ucLanguageSelect.SelectCulture(IC_Configs.Instance.Language);

            List<ServerData> servers = IC_MEConfigs.Instance.Servers;
            ServerData server = servers.FirstOrDefault();
            if (servers.Count > 1)
            {
                SelectServerWindow selectServer = new SelectServerWindow(servers) { Owner = this };
                selectServer.ShowDialog();
                server = selectServer.Selected;
                if (server == null)
                {
                    Close();
                    return;
                }
            }
            if (server != null)
            {
                WebServiceRequest.WebServiceUrl = server.URL;
                WebServiceRequest.BackOfficeUrl = server.BO;
            }
        }

        private void UC_LanguageSelect_languageChanged(object sender, LanguageChangedEventArgs e)
        {
            this.FlowDirection = e.isRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        /// <summary>
        /// After the login: the lookup tables, the user and the tool versions from the back-end,
        /// the roles from the login and the units kept for the user. Then the tools the roles allow
        /// are shown. A failed request leaves the login in place.
        /// </summary>
        private void UC_Login_Logged(object sender, LoginEventArgs e)
        {
            if (!GetReply(DataRequest_e.InstallationCenterInit, out JToken init) || !GetReply(DataRequest_e.UserInfo, out JToken user) || !GetReply(DataRequest_e.AppInit, out JToken versions))
                return;

            _userName = e.UserName;
            InstallationCenterData icData = new InstallationCenterData
            {
                LookupTables = init.ToObject<InstCenterInitModel>(),
                UserInfo = user.ToObject<UserInfo>(),
                WebServiceUrl = WebServiceRequest.WebServiceUrl,
                BackOfficeUrl = WebServiceRequest.BackOfficeUrl,
                AccessToken = WebServiceRequest.AccessToken
            };
            icData.UserInfo.UserRoles = e.Roles ?? new List<string>();
            icData.UserInfo.UseImperialUnits = IC_Configs.Instance.UserUnits.FirstOrDefault(x => x.Username == _userName)?.Units == Units_e.IMPERIAL;
            this.ucApps.InstallationCenterData = icData;
            this.ucApps.InstallationSoftwareAppVersions = versions.ToObject<InstallationSoftwareRespModel>().InstallationSoftwareAppVersion ?? new List<InstallationSoftwareAppVersionModel>();
            this.ucApps.Enable(icData.LookupTables.AppTypeClaimsDict, icData.UserInfo.UserRoles, new List<string>());
            SelectSite(user["Sites"]?.ToObject<List<SiteModel>>());

            this.ucLogin.Visibility = Visibility.Collapsed;
            this.ucApps.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// One request without parameters; a failure is shown with its status and gives false.
        /// </summary>
        private bool GetReply(DataRequest_e dataRequest, out JToken reply)
        {
            RequestStatus_e status = WebServiceRequest.WebRequestsDict[dataRequest].GetReply(out reply);
            if (status == RequestStatus_e.OK && reply != null)
                return true;
            MessageBox.Show(string.Format(FindResource("GeneralError").ToString(), (int)status), FindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        /// <summary>
        /// The user's sites, the one last chosen on this computer (IC_Configs.SiteID) selected, or
        /// else the first.
        /// </summary>
        private void SelectSite(List<SiteModel> sites)
        {
            if (sites == null || sites.Count == 0)
                return;
            ComboBox cb = this.ucSiteSelection.cb_SiteSelection;
            cb.DisplayMemberPath = "SiteName";
            cb.ItemsSource = sites;
            cb.SelectedItem = sites.FirstOrDefault(x => x.SitesId == IC_Configs.Instance.SiteID) ?? sites[0];
            this.ucSiteSelection.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The chosen site goes to the tools and is kept for the next start.
        /// </summary>
        private void SiteSelection_Changed(object sender, SelectionChangedEventArgs e)
        {
            SiteModel site = this.ucSiteSelection.cb_SiteSelection.SelectedItem as SiteModel;
            if (site == null)
                return;
            this.ucApps.InstallationCenterData.SelectedSite = site;
            if (IC_Configs.Instance.SiteID != site.SitesId)
                IC_Configs.Instance.SiteID = site.SitesId;
        }

        /// <summary>
        /// The units chosen in the settings: handed to the tools, and kept for the user on this
        /// computer (Configs.json is saved only when a new list is set).
        /// </summary>
        public void UC_userSettings_Changed(object sender, UserSettingsEventArgs e)
        {
            this.ucApps.InstallationCenterData.UserInfo.UseImperialUnits = e.UseImperialUnits;
            List<userUnits> units = IC_Configs.Instance.UserUnits.Where(x => x.Username != _userName).ToList();
            units.Add(new userUnits { Username = _userName, Units = e.UseImperialUnits == true ? Units_e.IMPERIAL : Units_e.METRIC });
            IC_Configs.Instance.UserUnits = units;
        }
    }
}
