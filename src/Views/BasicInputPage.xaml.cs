/*
 * Collects a drug, a cancer and a set of labs with measured values, then hands them to a toxicity
 * evaluation page. The drug and cancer pickers fill _SelectedDrug and _SelectedCancer and set the
 * view model's CanEvaluate flag. The labs picker page's SelectedLabs collection drives adding and
 * removing one card per lab, while _Labs holds the same Lab objects keyed by mnemonic. Each card's
 * entries and unit picker carry that mnemonic in StyleId so their handlers can find the Lab to
 * change; limit and unit edits are saved through ToxicityProvider, while measured values stay in
 * memory.
 */
using Expandable;
using ImmunoTox.Models;
using ImmunoTox.Providers;
using ImmunoTox.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasicInputPage : ContentPage
    {
        /// <summary>
        /// The placeholders also act as tags: OnLimitUnfocused compares an entry's Placeholder with
        /// these constants to decide which limit to set, so changing the text changes that routing
        /// too.
        /// </summary>
        private const string LOWER_PLACHOLDER = "LLN";
        private const string UPPER_PLACHOLDER = "ULN";
        /// <summary>
        /// GetArrow finds the icon label by comparing its text with this constant, so the label
        /// built in AddSelectedLab must use exactly this value.
        /// </summary>
        private const string ARROW_ICON = "\uDB80\uDD40";

        string _SelectedCancer;
        Immunotherapy _SelectedDrug;
        LabsPickerPage _LabsPicker;
        InputViewModel _ViewModel;
        EvaluatedToxicitiesPage _ToxListPage;

        /// <summary>
        /// Holds the same Lab instances that the cards edit, so changes made by the entry handlers
        /// are what EvaluateClicked passes on.
        /// </summary>
        Dictionary<string, Lab> _Labs;

        public BasicInputPage()
        {
            InitializeComponent();
            _Labs = new Dictionary<string, Lab>();
        }

        private void DrugSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            // The drug's display name is what UpdateCancers receives to rebuild the cancer list.
            var drug = picker.Items[picker.SelectedIndex];
            // The picker's entries are built in the same order as Immunotherapies.
            _SelectedDrug = _ViewModel.Immunotherapies[picker.SelectedIndex];
            _SelectedCancer = null;
            // If resetting the index raises CancerSelectedIndexChanged, that handler's -1 branch
            // stores null as well, so both paths agree that no cancer is chosen.
            _CancerPicker.SelectedIndex = -1;
            _ViewModel.UpdateCancers(drug);
            // This is always false here because the cancer was just cleared, so a new drug needs a
            // new cancer before evaluation is allowed.
            _ViewModel.CanEvaluate = _SelectedDrug != null && !String.IsNullOrEmpty(_SelectedCancer);
        }

        private void CancerSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            // Index -1 occurs when the drug handler resets this picker and is stored as no cancer.
            var cancer = picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : null;

            _SelectedCancer = cancer;
            _ViewModel.CanEvaluate = _SelectedDrug != null && !String.IsNullOrEmpty(_SelectedCancer);

        }

        private void ContentPage_BindingContextChanged(object sender, EventArgs e)
        {
            // Both picker handlers use _ViewModel, so the binding context must be set before any
            // selection is made.
            _ViewModel = (InputViewModel)BindingContext;
        }

        private async void EvaluateClicked(object sender, EventArgs e)
        {
            // Created once and reused, so later evaluations push the same page instance again.
            if (_ToxListPage == null)
            {
                _ToxListPage = new EvaluatedToxicitiesPage();
            }
            await Navigation.PushAsync(_ToxListPage);
            // Evaluate runs only after the push completes and gets a new list built from the
            // current values in _Labs.
            await _ToxListPage.Evaluate(_SelectedDrug, _SelectedCancer, _Labs.Select(l => l.Value).ToList());
        }

        private void SelectLabsClicked(object sender, EventArgs e)
        {
            if (_LabsPicker == null)
            {
                _LabsPicker = new LabsPickerPage();
                // The handler is attached only when the picker page is first created, so it is
                // subscribed once.
                _LabsPicker.SelectedLabs.CollectionChanged += OnSelectedLabsChanged;
            }
            Navigation.PushAsync(_LabsPicker);
        }

        private void OnSelectedLabsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach(Lab lab in e.NewItems)
                {
                    // The card's handlers look up _Labs only when the user edits, by which time
                    // the entry added on the next line exists.
                    AddSelectedLab(lab);
                    _Labs.Add(lab.Mnemonic, lab);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var lab = e.OldItems.Cast<Lab>().First();
                _Labs.Remove(lab.Mnemonic);
                // Walks backwards so removing a child does not shift the indexes still to be
                // visited; frames are matched by the StyleId that AddSelectedLab gives them.
                for (int i = _SelectedLabs.Children.Count - 1; i >= 0; i--)
                {
                    var child = (Frame)_SelectedLabs.Children[i];
                    if (lab.Mnemonic == child.StyleId)
                    {
                        _SelectedLabs.Children.Remove(child);
                    }
                }
            }
        }

        private void AddSelectedLab(Lab lab)
        {
            // Top row: mnemonic label, baseline entry, value entry and arrow icon, placed into
            // columns 0 to 3 by the loop further down.
            var topRowGrid = new Grid
            {
                ColumnDefinitions ={
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children =
                {
                    new Label { Text = lab.Mnemonic, FontSize = 16, FontFamily = "Inter-Bold", TextColor = Constants.TextColor, VerticalOptions = LayoutOptions.Center },
                    new Entry
                    {
                        Placeholder = "Baseline",
                        StyleId = lab.Mnemonic,
                        Keyboard = Keyboard.Numeric,
                        WidthRequest = 100,
                        TextColor = Constants.TextColor,
                        IsVisible = lab.IsBaselineRequired,
                        HorizontalTextAlignment = TextAlignment.End,
                    },
                    new Entry
                    {
                        Placeholder = "Value",
                        StyleId = lab.Mnemonic,
                        Keyboard = Keyboard.Numeric,
                        WidthRequest = 100,
                        TextColor = Constants.TextColor,
                        HorizontalTextAlignment = TextAlignment.End,
                    },
                    new Label { FontSize=32, TextColor = Constants.TextColor, Text = ARROW_ICON, HorizontalOptions = LayoutOptions.Center, VerticalOptions=LayoutOptions.Center, FontFamily="MaterialDesignIcons"}
                },
            };
            // Bottom row: lower and upper limit entries filled from the lab, followed by the unit
            // display.
            var bottomRowGrid = new Grid
            {
                ColumnDefinitions ={
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    new Entry
                    {
                        Placeholder = LOWER_PLACHOLDER,
                        StyleId = lab.Mnemonic,
                        Keyboard = Keyboard.Numeric,
                        Text = lab.LLN?.ToString(),
                        TextColor = Constants.TextColor,
                        HorizontalTextAlignment = TextAlignment.End
                    },
                    new Entry
                    {
                        Placeholder = UPPER_PLACHOLDER,
                        StyleId = lab.Mnemonic,
                        Keyboard = Keyboard.Numeric,
                        Text = lab.ULN?.ToString(),
                        TextColor = Constants.TextColor,
                        HorizontalTextAlignment = TextAlignment.End
                    }
                },
            };

            var index = 0;
            // One unit gets a plain label and several get a picker; with zero units nothing is
            // added and the third column stays empty.
            if (lab.Units.Count == 1)
            {
                bottomRowGrid.Children.Add(new Label { Text = lab.Units[0].Name, TextColor=Constants.TextColor, VerticalOptions=LayoutOptions.Center, VerticalTextAlignment=TextAlignment.Center, HorizontalTextAlignment=TextAlignment.End });
            }
            else if (lab.Units.Count > 1)
            {
                var picker = new Picker
                {
                    Title = "Unit",
                    StyleId = lab.Mnemonic,
                    TextColor = Constants.TextColor
                };
                index = 0;
                foreach (var unit in lab.Units)
                {
                    picker.Items.Add(unit.Name);
                    // Preselects the unit whose id matches lab.UnitId; for ids 3, 5, 7 and UnitId
                    // 5 the index becomes 1, and with no match the picker stays unselected.
                    if (lab.UnitId == unit.UnitId)
                    {
                        picker.SelectedIndex = index;
                    }
                    index++;
                }
                // Attached after the preselection, so setting the starting index does not trigger
                // a save.
                picker.SelectedIndexChanged += OnUnitChanged;
                bottomRowGrid.Children.Add(picker);
            }

            index = 0;
            foreach (var child in topRowGrid.Children)
            {
                Grid.SetColumn(child, index);
                // A baseline entry hidden because the lab needs no baseline gets no handler; the
                // value entry is always visible and always gets one.
                if (child is Entry entry && entry.IsVisible)
                {
                    entry.Unfocused += OnValueUnfocused;
                }
                index++;
            }
            index = 0;
            // The unit label or picker added above lands in column 2 after the two limit entries.
            foreach (var child in bottomRowGrid.Children)
            {
                Grid.SetColumn(child, index);
                if (child is Entry entry)
                {
                    // Only the two limit entries are wired here; a unit picker is handled by
                    // OnUnitChanged instead.
                    entry.Unfocused += OnLimitUnfocused;
                }
                index++;
            }

            var expandableView = new Expandable.ExpandableView
            {
                PrimaryView = topRowGrid,
                SecondaryView = bottomRowGrid,
                IsExpanded = lab.LLN == null || lab.ULN == null || lab.Units.Count > 1 && lab.UnitId == 0,
            };
            expandableView.StatusChanged += ExpandableView_StatusChanged;

            // The frame's StyleId is what the removal loop in OnSelectedLabsChanged matches on.
            _SelectedLabs.Children.Add(new Frame
            {
                Margin = new Thickness(16, 0, 16, 8),
                StyleId = lab.Mnemonic,
                Content = expandableView
            });
        }

        private async void OnUnitChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var lab = _Labs[picker.StyleId];
            // Picker items were added in Units order, so SelectedIndex indexes Units directly.
            lab.UnitId = lab.Units[picker.SelectedIndex].UnitId;
            // A provider is created per change and disposed once the lab is saved.
            using (var provider = new ToxicityProvider())
            {
                await provider.UpdateLab(lab);
            }
        }

        private void OnValueUnfocused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            var lab = _Labs[entry.StyleId];
            // Empty or non-numeric text returns early and leaves the earlier value on the lab.
            if (!double.TryParse(entry.Text, out double value))
            {
                return;
            }
            // The two entries share a handler and are told apart by placeholder; anything other
            // than "Value" is treated as the baseline.
            if (entry.Placeholder == "Value")
            {
                lab.Value = value;
            }
            else
            {
                lab.Baseline = value;
            }
        }
            
        private async void OnLimitUnfocused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            var lab = _Labs[entry.StyleId];
            if (!double.TryParse(entry.Text, out double value))
            {
                return;
            }
            if (entry.Placeholder == LOWER_PLACHOLDER)
            {
                lab.LLN = value;
            }
            else if (entry.Placeholder == UPPER_PLACHOLDER)
            {
                lab.ULN = value;
            }
            else
            {
                // An entry with any other placeholder returns here before anything is saved.
                return;
            }
            using (var provider = new ToxicityProvider())
            {
                await provider.UpdateLab(lab);
            }
        }

        private async void ExpandableView_StatusChanged(object sender, StatusChangedEventArgs e)
        {
            // Expanding turns the arrow to 180 degrees over 250 ms and collapsing turns it back to
            // 0; other statuses change nothing.
            if (e.Status == ExpandStatus.Expanding)
            {
                var icon = GetArrow(sender);

                if(icon != null)
                    await icon.RotateTo(180, 250);
            }
            else if(e.Status == ExpandStatus.Collapsing)
            {
                var icon = GetArrow(sender);

                if (icon != null)
                    await icon.RotateTo(0, 250);
            }
        }

        private static View GetArrow(object sender)
        {
            // Expects PrimaryView to be the Grid built in AddSelectedLab and returns its first
            // label whose text equals ARROW_ICON, or null when there is none.
            return ((Grid)((Expandable.ExpandableView)sender).PrimaryView).Children.Select(c => c as Label).FirstOrDefault(c => c != null && c.Text == ARROW_ICON);
        }
    }
}
