/*
 * Builds a row of toggle buttons that act as one exclusive choice, each named and labelled with
 * its option text, and tracks in _optionList whether each name is enabled. AddOption creates the
 * buttons and picks a corner style resource by position; EnableOptions, EnableOption and
 * DisableOption flip the flags, restyle buttons and attach or detach the Checked handler. Clicks
 * through OptionButtonChecked and calls to SelectOption by index or name all end in the private
 * SelectOption(ToggleButton), which updates _selectedOption, restyles the buttons and raises
 * OptionSelected. When exactly one option remains enabled after a change, it is selected
 * automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Apps.UserControls
{
    /// <summary>
    /// Interaction logic for UC_RadioToggleButton.xaml
    /// </summary>
    public partial class UC_RadioToggleButton : UserControl
    {
        /// <summary>
        /// Maps each option name to whether it is enabled; its keys match the Name of a button in
        /// panel, and the button loops below index it by that name, so a button without an entry
        /// would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, bool> _optionList;
        /// <summary>
        /// Name of the current selection, or null when nothing is selected.
        /// </summary>
        private string _selectedOption;
        /// <summary>
        /// Selected and unselected colours, parsed from hex strings by BrushConverter once per
        /// control instance.
        /// </summary>
        private SolidColorBrush SelectedColorBackground = (SolidColorBrush)new BrushConverter().ConvertFrom("#00abbd");
        private SolidColorBrush SelectedFontColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#ffffff");
        private SolidColorBrush UnselectedColorBackground = (SolidColorBrush)new BrushConverter().ConvertFrom("#ffffff");
        private SolidColorBrush UnselectedFontColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#2C4269");


        /// <summary>
        /// Position of a button in the row; the member name is also the key of the Style resource
        /// that AddOption looks up.
        /// </summary>
        protected enum CornerStyle
        {
            Middle,
            Unique,
            First,
            Last
        }
        // Public Methods
        public UC_RadioToggleButton()
        {
            InitializeComponent();
            _optionList = new Dictionary<string, bool>();
        }
        public UC_RadioToggleButton(List<string> Options)
        {
            InitializeComponent();
            _optionList = new Dictionary<string, bool>();
            
            // -1 never matches the one-based counter in InitRadioToggleButton, so no option starts
            // selected.
            InitRadioToggleButton(Options, -1);
        }
        public UC_RadioToggleButton(List<string> Options, int SelectedIndex)
        {
            InitializeComponent();
            _optionList = new Dictionary<string, bool>();
            
            InitRadioToggleButton(Options, SelectedIndex);
        }
        /// <summary>
        /// Adds one button per option and chooses its style by position: for three options the
        /// counter i runs 1, 2, 3, giving First, Middle, Last, while a single option gets Unique.
        /// SelectedIndex is zero-based and i is one-based, so SelectedIndex 1 checks the second
        /// button.
        /// </summary>
        private void InitRadioToggleButton(List<string> Options, int SelectedIndex)
        {
            var i = 0;

            foreach (var O in Options.ToList())
            {
                i++;
                CornerStyle style = CornerStyle.Middle;

                if (i == 1)
                {
                    if (i == Options.Count)
                        style = CornerStyle.Unique;
                    else
                        style = CornerStyle.First;
                }
                else
                {
                    if (i == Options.Count)
                        style = CornerStyle.Last;
                }

                var sel = false;
                if (i == SelectedIndex + 1)
                    sel = true;

                AddOption(O, sel, style.ToString());
            }
            this.UpdateLayout();
        }
        public delegate void OptionSelectedEvent(object sender, EventArgs e);
        /// <summary>
        /// Raised after every successful selection, including programmatic ones and the automatic
        /// single-option selection; it is not raised when a selection is cleared.
        /// </summary>
        public event OptionSelectedEvent OptionSelected;


        /// <summary>
        /// Selected option name
        /// </summary>
        public string SelectedOption
        {
            get { return _selectedOption; }
            private set { _selectedOption = value; }
        }

        /// <summary>
        /// Enabled options name list
        /// </summary>
        public List<string> OptionList
        {
            // Builds a fresh list of the enabled names on each call, in the dictionary's
            // enumeration order, so changes to the returned list do not affect the control.
            get
            {
                List<string> optionList = new List<string>();

                foreach (KeyValuePair<string, bool> keyValue in _optionList.Where(x => x.Value))
                    optionList.Add(keyValue.Key);

                return optionList;
            }
            private set
            {
                foreach (KeyValuePair<string, bool> keyValue in _optionList)
                {
                    if (value.Exists(x => x == keyValue.Key))
                        _optionList[keyValue.Key] = true;
                    else
                        _optionList[keyValue.Key] = false;
                }
            }
        }



        /// <summary>
        /// The option text serves as both the button's Name and its Content, and the later lookups
        /// rely on the two being equal.
        /// </summary>
        private void AddOption(string Name, bool IsChecked, string cornerStyle)
        {

            ToggleButton T = new ToggleButton();
            T.Name = Name;
            T.Content = Name;
            T.Width = 70;
            T.Height = 30;
            T.FontFamily = new FontFamily("HindSiliguri, Segoe UI Light, San Serif");

            // The handler is attached before IsChecked is set, so checking the button below
            // already runs SelectOption.
            T.Checked += OptionButtonChecked;


            if (IsChecked)
            {
                T.Background = this.SelectedColorBackground;
                T.Foreground = this.SelectedFontColor;
                T.IsChecked = true;
                // The name is not yet in _optionList at this point, so the Checked handler fired
                // by the previous line took SelectOption's clearing branch and set _selectedOption
                // to null; this assignment restores the selection afterwards.
                _selectedOption = T.Name;
            }
            else
            {
                T.Background = this.UnselectedColorBackground;
                T.Foreground = this.UnselectedFontColor;
                T.IsChecked = false;
            }

            //Align style
            T.Style = (Style)this.FindResource(cornerStyle);

            // A name that is already present makes Dictionary.Add throw ArgumentException, and
            // because this runs before the panel insertion, the duplicate button is never shown.
            // Every new option starts enabled.
            _optionList.Add(Name, true);
            panel.Children.Add(T);
        }

        /// <summary>
        /// Uses the same position-based styling and one-based selection matching as
        /// InitRadioToggleButton, but does not call UpdateLayout at the end.
        /// </summary>
        private void AddOptions(List<string> OptionNames, int SelectedIndex = -1)
        {
            var i = 0;

            foreach (var O in OptionNames.ToList())
            {
                i++;
                CornerStyle style = CornerStyle.Middle;

                if (i == 1)
                {
                    if (i == OptionNames.Count)
                        style = CornerStyle.Unique;
                    else
                        style = CornerStyle.First;
                }
                else
                {
                    if (i == OptionNames.Count)
                        style = CornerStyle.Last;
                }

                var sel = false;
                if (i == SelectedIndex + 1)
                    sel = true;

                AddOption(O, sel, style.ToString());
            }
        }

        /// <summary>
        /// Enables exactly the listed names and disables every other option; listed names that have
        /// no matching button are ignored.
        /// </summary>
        public void EnableOptions(List<string> EnabledOptionsList)
        {
            // Enumerates a snapshot because the loop body writes dictionary values, which can
            // invalidate a live enumerator.
            foreach (KeyValuePair<string, bool> keyValue in _optionList.ToList())
            {
                if (EnabledOptionsList.Contains(keyValue.Key))
                    _optionList[keyValue.Key] = true;
                else
                    _optionList[keyValue.Key] = false;
            }

            foreach (ToggleButton toggleButton in panel.Children)
            {
                //Enable only the options given in the list
                if (_optionList[toggleButton.Name])
                {
                    toggleButton.Foreground = UnselectedFontColor;
                    toggleButton.Background = UnselectedColorBackground;
                    toggleButton.Opacity = 1;
                    // Any handler already attached is removed first, so each button handles
                    // Checked only once and raises OptionSelected once per click.
                    toggleButton.Checked -= OptionButtonChecked;
                    toggleButton.Checked += OptionButtonChecked;
                } //Disable all other options
                else
                {
                    toggleButton.Foreground = UnselectedFontColor;
                    toggleButton.Background = UnselectedColorBackground;
                    toggleButton.Opacity = .3;
                    // A disabled button can still be toggled, but without the handler the click
                    // does not select it; a disabled option does not stay selected.
                    toggleButton.Checked -= OptionButtonChecked;
                    toggleButton.IsChecked = false;
                }
            }
            // Drops the selection when it is not among the enabled names; the styling of that
            // option's button was already reset above.
            if (!EnabledOptionsList.Contains(_selectedOption))
                _selectedOption = null;

            // With exactly one enabled option left, that option is selected and OptionSelected is
            // raised; with zero or several enabled, the selection stays as it is.
            if (_optionList.Where(x => x.Value).ToList().Count == 1)
                SelectOption(_optionList.Where(x => x.Value).FirstOrDefault().Key);
        }
        public void EnableOptions(List<string> EnabledOptionsList, int SelectedOption)
        {
            EnableOptions(EnabledOptionsList);
            SelectOption(SelectedOption);
        }
        public void EnableOptions(List<string> EnabledOptionsList, string SelectedOption)
        {
            EnableOptions(EnabledOptionsList);
            SelectOption(SelectedOption);
        }
        /// <summary>
        /// Dispatches on the runtime type: an int selects by index, a string selects by name, and
        /// any other type leaves only the enabling done. A null SelectedOption throws on GetType
        /// after the options have already been enabled.
        /// </summary>
        public void EnableOptions(List<string> EnabledOptionsList, object SelectedOption)
        {
            EnableOptions(EnabledOptionsList);
            if (SelectedOption.GetType() == typeof(Int32))
                SelectOption((int)SelectedOption);
            else if (SelectedOption.GetType() == typeof(String))
                SelectOption((string)SelectedOption);
        }

        /// <summary>
        /// Enables one option by name without changing the others, and an unknown name changes no
        /// flag. Every enabled button, not just this one, is restyled to the unselected look and
        /// has its handler reattached.
        /// </summary>
        public void EnableOption(string Option)
        {
            foreach (KeyValuePair<string, bool> keyValue in _optionList.ToList())
            {
                if (keyValue.Key == Option)
                    _optionList[keyValue.Key] = true;

            }

            foreach (ToggleButton toggleButton in panel.Children)
            {
                   // Menu coloring
                   if (_optionList[toggleButton.Name])
                   {
                       toggleButton.Foreground = UnselectedFontColor;
                       toggleButton.Background = UnselectedColorBackground;
                       toggleButton.Opacity = 1;
                       toggleButton.Checked -= OptionButtonChecked;
                       toggleButton.Checked += OptionButtonChecked;
                   }

            }
            if (_optionList.Where(x => x.Value).ToList().Count == 1)
                SelectOption(_optionList.Where(x => x.Value).FirstOrDefault().Key);
        }
        /// <summary>
        /// Changes only the flags: OptionList becomes empty, but the buttons keep their look and
        /// Checked handlers, and _selectedOption is left as it is.
        /// </summary>
        public void DisableAllOption()
        {
            foreach (string option in _optionList.Keys.ToList())
                _optionList[option] = false;
            this.UpdateLayout();
        }
        /// <summary>
        /// Clears the flags and the buttons together so the dictionary and the panel stay in step;
        /// _selectedOption is left as it is.
        /// </summary>
        public void RemoveAllOptions()
        {
            _optionList.Clear();
            panel.Children.Clear();
            this.UpdateLayout();
        }
        /// <summary>
        /// Disables one option by name, and an unknown name changes no flag. Every disabled button
        /// is then restyled, unhooked and unchecked.
        /// </summary>
        public void DisableOption(string Option)
        {
            foreach (KeyValuePair<string, bool> keyValue in _optionList.ToList())
            {
                if (keyValue.Key == Option)
                    _optionList[keyValue.Key] = false;
            }

            foreach (ToggleButton toggleButton in panel.Children)
            {
                // Menu coloring
                if (!_optionList[toggleButton.Name])
                {
                    toggleButton.Foreground = UnselectedFontColor;
                    toggleButton.Background = UnselectedColorBackground;
                    toggleButton.Opacity = .3;
                    toggleButton.Checked -= OptionButtonChecked;
                    toggleButton.IsChecked = false;
                }
            }
            // Clearing here keeps SelectedOption from naming a disabled option; if exactly one
            // option is still enabled afterwards, it becomes the selection.
            if (_selectedOption == Option)
                _selectedOption = null;
            if (_optionList.Where(x => x.Value).ToList().Count == 1)
                SelectOption(_optionList.Where(x => x.Value).FirstOrDefault().Key);

            
        }

        /// <summary>
        /// Applies a selection only when the button is non-null and its Content names an enabled
        /// option; otherwise it clears the selection and resets every enabled button. Unchecking
        /// the other buttons raises Unchecked, not Checked, so this method does not re-enter itself
        /// through OptionButtonChecked.
        /// </summary>
        private void SelectOption(ToggleButton selectedOption)
        {
            ToggleButton selectedItem = selectedOption;
            if (selectedItem != null && OptionList.Contains(selectedOption.Content as string))
            {
                _selectedOption = selectedItem.Name;

                selectedItem.Background = SelectedColorBackground;
                selectedItem.Foreground = Brushes.White;
                selectedItem.FontWeight = System.Windows.FontWeights.Heavy;

                // Only enabled buttons are reset here, since disabled ones were already unchecked
                // when they were disabled.
                foreach (ToggleButton toggleButton in panel.Children.OfType<ToggleButton>().Where(x => _optionList[x.Name]))
                {
                    if (toggleButton.Name != selectedItem.Name)
                    {
                        toggleButton.IsChecked = false;
                        toggleButton.Background = Brushes.White;
                        toggleButton.Foreground = Brushes.Black;
                        toggleButton.FontWeight = System.Windows.FontWeights.Normal;
                    }
                }


                UpdateLayout();

                if (OptionSelected != null)
                {
                    OptionSelected(this, new EventArgs());
                }
            }
            else
            {
                _selectedOption = null;

                foreach (ToggleButton toggleButton in panel.Children.OfType<ToggleButton>().Where(x => _optionList[x.Name]))
                {

                    {
                        toggleButton.IsChecked = false;
                        toggleButton.Background = Brushes.White;
                        toggleButton.Foreground = Brushes.Black;
                        toggleButton.FontWeight = System.Windows.FontWeights.Normal;
                    }
                }
            }

        }

        /// <summary>
        /// Index counts panel children from zero, disabled ones included. With options A, B and C
        /// where B is disabled, index 1 clears the selection instead of picking C, and an index
        /// outside 0..Count-1 also clears it.
        /// </summary>
        public void SelectOption(int Index)
        {
            ToggleButton selectedItem = null;

            if (Index >= 0 && Index <= panel.Children.Count - 1)
            {
                selectedItem = panel.Children[Index] as ToggleButton;
                if (!_optionList[selectedItem.Name])
                    selectedItem = null;
            }
            
            this.SelectOption(selectedItem);

        }
        /// <summary>
        /// A name that is unknown or disabled leaves selectedItem null, which clears the current
        /// selection.
        /// </summary>
        public void SelectOption(string option)
        {
            ToggleButton selectedItem = null;
            if (_optionList.ContainsKey(option))
                foreach (ToggleButton toggleButton in panel.Children.OfType<ToggleButton>().Where(x => _optionList[x.Name]))
                    if (toggleButton.Name == option)
                        selectedItem = toggleButton;

            this.SelectOption(selectedItem);
        }

        /// <summary>
        /// Runs on Checked for each button that has the handler attached, whether the button was
        /// clicked or IsChecked was set in code.
        /// </summary>
        private void OptionButtonChecked(object sender, RoutedEventArgs e)
        {
            ToggleButton selectedOption = sender as ToggleButton;

            this.SelectOption(selectedOption);
        }
    }
}
