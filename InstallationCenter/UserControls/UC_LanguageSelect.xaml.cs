/*
 * Switches the application's UI language at run time. It finds the merged resource dictionary for
 * the requested culture, falling back to the default string dictionary, and moves it to the end of
 * the application's merged dictionaries so its entries win resource lookups. It then sets the
 * current thread's cultures and raises languageChanged with the culture's right-to-left flag.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using InstallationCenter.Classes;

namespace InstallationCenter.UserControls
{
    /// <summary>
    /// Interaction logic for UC_LanguageSelect.xaml
    /// </summary>
    public partial class UC_LanguageSelect : UserControl
    {
        public delegate void LanguageChangedEventHandler(object sender, LanguageChangedEventArgs e);
        public event LanguageChangedEventHandler languageChanged;

        public UC_LanguageSelect()
        {
            InitializeComponent();

        }
       
        public void SelectCulture(string culture)
        {

            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }
            // For a culture such as "fr" this builds "Dictionaries/Dictionary.fr.xaml", which must
            // equal the dictionary's Source string exactly.
            string requestedCulture = string.Format("Dictionaries/Dictionary.{0}.xaml", culture);
            var resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString == requestedCulture);
            if (resourceDictionary == null)
            {
                // With no dictionary for the culture, the default string dictionary is brought
                // forward instead.
                requestedCulture = "StringResources.xaml";
                resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString == requestedCulture);
            }

            if (resourceDictionary != null)
            {
                // Removing and re-adding moves the dictionary to the end, and later merged
                // dictionaries take precedence in WPF lookups; if neither dictionary was found,
                // the resources stay as they were but the thread culture still changes.
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);

            }

            // CreateSpecificCulture turns a neutral name such as "fr" into a specific culture such
            // as "fr-FR" for formatting, while the UI culture keeps the name as given.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            if (languageChanged != null)
            {
                // Listeners get only the right-to-left flag, for example true for "ar", so they
                // can flip the layout direction.
                languageChanged(this, new LanguageChangedEventArgs(new CultureInfo(culture).TextInfo.IsRightToLeft));
            }
        }
    }
}
