/*
 * Shows one toxicity on two tabs, general information and grading, built from the Toxicity bound
 * as the page's binding context. On appearing, grades, diagnostic work-ups and additional
 * considerations are fetched through ToxicityProvider while the model has no considerations yet.
 * The three layouts are then rebuilt from the model's collections. Grades with management entries
 * become expandable frames whose header arrow rotates and whose header colours change as they open
 * and close. If the model has a possible grade, the page switches to the grading tab, expands that
 * grade and scrolls to it.
 */
using ImmunoTox.Models;
using ImmunoTox.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Expandable;
using System.Threading.Tasks;

namespace ImmunoTox.Views
{
    public partial class ToxicityPage : ContentPage
    {
        /// <summary>
        /// Both styles are read once in the constructor and swapped between the two tab buttons by
        /// the click handlers.
        /// </summary>
        private readonly Style _TabButtonStyle;
        private readonly Style _SelectedTabButtonStyle;
        public ToxicityPage()
        {
            InitializeComponent();
            _TabButtonStyle = (Style)Application.Current.Resources["TabButton"];
            _SelectedTabButtonStyle = (Style)Application.Current.Resources["SelectedTabButton"];
        }

        protected override async void OnAppearing()
        {
            // An empty considerations collection marks the model as not yet loaded, so later
            // appearances reuse the cached collections instead of querying again.
            Toxicity viewModel = (Toxicity)BindingContext;
            if (viewModel != null && viewModel.AdditionalConsiderations.Count == 0)
            {
                // The provider is disposed only after all three awaited queries have finished
                // inside this block.
                using (var provider = new ToxicityProvider())
                {
                    var grades = await provider.GetGradesForToxicity(viewModel.Id);
                    // Grades and work-ups are cleared before refilling, since this block runs
                    // again for a model whose considerations are still empty.
                    viewModel.Grades.Clear();
                    foreach (var grade in grades)
                    {
                        viewModel.Grades.Add(grade);
                    }
                    var dwups = await provider.GetWorkUpsForToxicity(viewModel.Id);
                    viewModel.DiagnosticWorkUps.Clear();
                    foreach (var dwup in dwups)
                    {
                        viewModel.DiagnosticWorkUps.Add(dwup);
                    }
                    // Considerations are appended without clearing, because this block is only
                    // entered while that collection is empty.
                    var considerations = await provider.GetConsiderationsForToxicity(viewModel.Id);
                    foreach (var consideration in considerations)
                    {
                        viewModel.AdditionalConsiderations.Add(consideration);
                    }
                }
            }
            // Every appearance rebuilds the views from scratch, so each area is cleared first to
            // avoid duplicate notes, frames and rows.
            _GradesArea.Children.Clear();
            if (!string.IsNullOrWhiteSpace(viewModel.GradingNote))
            {
                var noteLabel = new Label()
                {
                    FontSize = 16,
                    Text = viewModel.GradingNote,
                    TextColor = Constants.TextColor,
                    Margin = new Thickness(0, 0, 0, 8)
                };
                _GradesArea.Children.Add(noteLabel);
            }
            // The returned element is the expandable for the possible grade, or null when no
            // possible grade is set or the matching grade has no management entries.
            Element scrollTo = AddGrades(viewModel.Grades, viewModel.PossibleGrade);
            _DiagnosticWorkUps.Children.Clear();
            foreach (DiagnosticWorkUp dwup in viewModel.DiagnosticWorkUps)
            {
                // Trimming lets BuildChild's prefix and suffix checks see the first and last
                // visible characters.
                var dwupArea = BuildChild(dwup.Text.Trim());
                _DiagnosticWorkUps.Children.Add(dwupArea);
            }
            _AdditionalConsiderations.Children.Clear();
            foreach (AdditionalConsideration consideration in viewModel.AdditionalConsiderations)
            {
                var consiArea = BuildChild(consideration.Text.Trim());
                _AdditionalConsiderations.Children.Add(consiArea);
            }
            // Only a grade that has management entries is expanded and scrolled to. This happens
            // 500 ms after the switch to the grading tab.
            if (scrollTo != null)
            {
                ShowGrades();
                await Task.Delay(500);
                ((ExpandableView)scrollTo).IsExpanded = true;
                // Scrolling targets the enclosing Frame when there is one, so the whole card is
                // centred rather than only its contents.
                await _ScrollView.ScrollToAsync(scrollTo.Parent ?? scrollTo, ScrollToPosition.Center, true);
            }
        }

        /// <summary>
        /// Adds one Frame per grade to _GradesArea. A grade without management shows only its
        /// header. Otherwise the header gets an arrow in column 2 and is wrapped with a
        /// "Management:" list in an ExpandableView. For example, with grades 1 to 4 that all have
        /// management and a possible grade of 3, grade 3's expandable is returned.
        /// </summary>
        private Element AddGrades (IEnumerable<ToxGrade> grades, ToxGrade possibleGrade = null)
        {
            Element scrollTo = null;
            foreach (ToxGrade grade in grades)
            {
                var header = new GradeHeader()
                {
                    Grade = grade
                };
                var frame = new Frame
                {
                    Margin = new Thickness(0, 0, 0, 8)
                };
                if (grade.Managements.Count > 0)
                {
                    var arrow = new Label
                    {
                        FontSize = 32,
                        TextColor = Constants.TextColor,
                        Text = "\uDB80\uDD40",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        FontFamily = "MaterialDesignIcons"
                    };
                    Grid.SetColumn(arrow, 2);
                    header.Children.Add(arrow);
                    StackLayout managementArea = new StackLayout() 
                    {
                        Orientation = StackOrientation.Vertical
                    };
                    managementArea.Children.Add(new Label()
                    {
                        FontSize = 16,
                        Text = "Management:",
                        TextColor = Constants.TextColor,
                        FontFamily = "Inter-Bold",
                        FontAttributes = FontAttributes.Bold
                    });
                    foreach (Management management in grade.Managements)
                    {
                        managementArea.Children.Add(BuildChild(management.Text));
                    }
                    ExpandableView expandable = new ExpandableView
                    {
                        PrimaryView = header,
                        SecondaryView = managementArea
                    };
                    // Grades are matched by Grade value rather than by reference. If several
                    // grades with management share the value, the last one wins.
                    if (possibleGrade != null && possibleGrade.Grade == grade.Grade)
                    {
                        scrollTo = expandable;
                    }
                    // The handler finds the arrow through the sender, so one shared handler serves
                    // every expandable.
                    expandable.StatusChanged += ExpandableView_StatusChanged;
                    frame.Content = expandable;
                }
                else
                {
                    frame.Content = header;
                }
                _GradesArea.Children.Add(frame);
            }
            return scrollTo;
        }

        /// <summary>
        /// Formats one text line as a horizontal row. A bullet is prepended unless the text ends
        /// with a colon or already starts with a dash or a bullet. Text ending with a colon is also
        /// bolded. For example, "Hold therapy" gets a bullet, "Labs:" is bold with no bullet, and
        /// "- Monitor" stays as it is.
        /// </summary>
        private static StackLayout BuildChild (string text)
        {
            StackLayout childlayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill
            };
            if (!text.EndsWith(":") && !text.StartsWith("-") && !text.StartsWith("•"))
            {
                childlayout.Children.Add(new Label()
                {
                    Text = "•",
                    FontSize = 16,
                    TextColor = Constants.TextColor,
                    HorizontalOptions = LayoutOptions.Start
                });
            }
            var childLabel = new Label()
            {
                Text = text,
                TextColor = Constants.TextColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = 16
            };
            if (text.EndsWith(":"))
            {
                childLabel.FontFamily = "Inter-Bold";
                childLabel.FontAttributes = FontAttributes.Bold;
            }
            childlayout.Children.Add(childLabel);
            return childlayout;
        }

        /// <summary>
        /// Rotates the arrow to 180 degrees when expanding and back to 0 when collapsing, over 250
        /// ms. GetArrow also recolours the header in both cases.
        /// </summary>
        private async void ExpandableView_StatusChanged(object sender, StatusChangedEventArgs e)
        {
            if (e.Status == ExpandStatus.Expanding)
            {
                var arrow = GetArrow(sender, true);
                if (arrow != null)
                {
                    await arrow.RotateTo(180, 250);
                }
            }
            else if (e.Status == ExpandStatus.Collapsing)
            {
                var arrow = GetArrow(sender, false);
                if (arrow != null)
                {
                    await arrow.RotateTo(0, 250);
                }
            }
        }

        private static View GetArrow(object sender, bool expanded)
        {
            // The casts require the primary view to be a Grid whose first child is a StackLayout.
            // Every child of that stack gets the expanded or collapsed colour.
            Grid header = (Grid)((ExpandableView)sender).PrimaryView;
            foreach (var child in ((StackLayout)header.Children[0]).Children)
            {
                child.BackgroundColor = expanded ? Constants.GradeExpandedColor : Constants.GradeCollapsedColor;
            }
            // Returns the first header Label whose text equals the arrow glyph added in AddGrades,
            // or null if no such label exists.
            return header.Children.Select(c => c as Label).FirstOrDefault(c => c != null && c.Text == "\uDB80\uDD40");
        }

        /// <summary>
        /// Lets code elsewhere in the assembly select the grading tab. The null arguments are
        /// passed because GradingClicked never reads them.
        /// </summary>
        internal void ShowGrades()
        {
            GradingClicked(null, null);
        }

        private void GeneralInfoClicked(object sender, EventArgs e)
        {
            // The selected tab gets the highlighted style and its area is shown. The underline
            // moves to column 0, under the general information tab.
            _GeneralInfoTab.Style = _SelectedTabButtonStyle;
            _GradingTab.Style = _TabButtonStyle;
            _GeneralInfoArea.IsVisible = true;
            _GradesArea.IsVisible = false;
            Grid.SetColumn(_SelectedTabUnderline, 0);
        }

        private void GradingClicked(object sender, EventArgs e)
        {
            // This mirrors GeneralInfoClicked. The grading tab is highlighted, the grades area is
            // shown and the underline moves to column 1.
            _GradingTab.Style = _SelectedTabButtonStyle;
            _GeneralInfoTab.Style = _TabButtonStyle;
            _GradesArea.IsVisible = true;
            _GeneralInfoArea.IsVisible = false;
            Grid.SetColumn(_SelectedTabUnderline, 1);
        }
    }
}
