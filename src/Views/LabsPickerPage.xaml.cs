using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ImmunoTox.Models;
using ImmunoTox.Providers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views;

/// <summary>
/// Select labs page.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LabsPickerPage : ContentPage
{
    /// <summary>
    /// Keyed by mnemonic, which is also each row's StyleId, so a row maps back to its lab.
    /// </summary>
    private readonly Dictionary<string, Lab> _Labs;

    /// <summary>
    /// Creates a labs picker
    /// </summary>
    public LabsPickerPage()
    {
        InitializeComponent();

        _Labs = new Dictionary<string, Lab>();
        SelectedLabs = new ObservableCollection<Lab>();
    }

    /// <summary>
    /// Selected labs.
    /// </summary>
    public ObservableCollection<Lab> SelectedLabs { get; }

    /// <inheritdoc />
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The XAML placeholder label is the first child until the load finishes, so any other
        // first child, or none, means the rows were already built on an earlier appearance.
        if (_LabList.Children.FirstOrDefault() is not Label)
        {
            return;
        }

        // grab all collections
        List<Lab> labs;
        List<Unit> units;
        List<LabUnit> lunits;
        using (var provider = new ToxicityProvider())
        {
            labs = await provider.GetAllLabs();
            units = await provider.GetAllUnits();
            lunits = await provider.GetAllLabUnits();
        }

        // get the units working too
        foreach (var labUnit in lunits)
        {
            // Copies each unit's name onto its lab-unit link so the lab carries displayable units.
            var unit = units.FirstOrDefault(u => u.Id == labUnit.UnitId);
            labUnit.Name = unit.Name;
        }

        // does both in one outer loop
        foreach (var lab in labs)
        {
            lab.Units.AddRange(lunits.Where(l => l.LabId == lab.Id));

            // Dictionary.Add throws if two labs share a mnemonic.
            _Labs.Add(lab.Mnemonic, lab);

            var cb = new CheckBox
            {
                Color = Color.FromHex("#044CAB"),
                Margin = new Thickness(16, 0),

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            cb.CheckedChanged += OnCheckChanged;

            _LabList.Children.Add(new StackLayout
            {
                StyleId = lab.Mnemonic,
                Padding = 8,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                Children =
                {
                    cb,
                    new Label
                    {
                        FontSize = 18,
                        TextColor = Constants.TextColor,
                        Text = $"{lab.Mnemonic} ({lab.Name})",
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    }
                }
            });
        }

        // a tap gesture on each item
        var singleTapRecognizer = new TapGestureRecognizer();
        singleTapRecognizer.Tapped += OnPanelTouched;
        // One recognizer is shared by all rows; the placeholder gets it too but is removed
        // straight after.
        foreach (var view in _LabList.Children)
        {
            view.GestureRecognizers.Add(singleTapRecognizer);
        }

        // The placeholder is removed last, after the rows are added, so the guard above stays
        // correct.
        _LabList.Children.RemoveAt(0);
    }

    /// <summary>
    /// Added to handle touching a panel.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnPanelTouched(object sender, EventArgs e)
    {
        // Relies on the checkbox being the first child of each row as built above.
        var checkBox = (CheckBox)((StackLayout)sender).Children[0];
        // Toggling fires CheckedChanged, so tapping a row and tapping the box take the same path
        // into SelectedLabs.
        checkBox.IsChecked = !checkBox.IsChecked;
    }

    /// <summary>
    /// Updates the selected labs when a checkbox changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCheckChanged(object sender, CheckedChangedEventArgs e)
    {
        var checkBox = (CheckBox)sender;
        var parent = (StackLayout)checkBox.Parent;

        SetLabs(checkBox, parent);
    }

    /// <summary>
    /// Each tick adds to, or removes from the SelectedLabs.
    /// </summary>
    private void SetLabs(CheckBox checkBox, StackLayout row)
    {
        if (checkBox.IsChecked)
        {
            SelectedLabs.Add(_Labs[row.StyleId]);
        }
        else
        {
            SelectedLabs.Remove(_Labs[row.StyleId]);
        }
    }
}
