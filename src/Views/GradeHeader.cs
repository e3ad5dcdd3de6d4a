/*
 * A grid that rebuilds its children each time its bindable grade value changes, showing a column
 * of circular badges on the left and the grade text or description in the stretching middle
 * column. Assigning Grade goes through the property-changed callback UpdateGrade, which clears
 * every child before rebuilding, so each new value replaces the whole display and a null value
 * leaves the grid empty. The badges come from GetHeadings, which makes one circle per
 * semicolon-separated part of the grade string.
 */
using ImmunoTox.Models;
using Xamarin.Forms;

namespace ImmunoTox.Views;

/// <summary>
/// Custom header control for grades. Adds a bindable property for the grade.
/// </summary>
public class GradeHeader : Grid
{
    /// <summary>
    /// Adds a bindable property for the grade.
    /// </summary>
    public static readonly BindableProperty GradeProperty = BindableProperty.Create(
                                                                nameof(Grade),
                                                                typeof(ToxGrade),
                                                                typeof(GradeHeader),
                                                                default(ToxGrade),
                                                                BindingMode.OneWay,
                                                                null,
                                                                UpdateGrade
                                                            );

    /// <summary>
    /// Builds out the basic structure for the grade header.
    /// </summary>
    public GradeHeader()
    {
        // Fill lets the star column take all the width left over after the auto-sized columns.
        HorizontalOptions = LayoutOptions.Fill;
        
        // Column 0 holds the badge stack, which UpdateGrade adds without calling SetColumn, so it
        // lands in the default column 0.
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        // Column 1 is where every text layout is placed with SetColumn.
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
    }

    /// <summary>
    /// Grade object
    /// </summary>
    public ToxGrade Grade
    {
        // Reading and writing through GradeProperty is what lets bindings drive the control and
        // triggers UpdateGrade on change.
        get => (ToxGrade)GetValue(GradeProperty);
        set => SetValue(GradeProperty, value);
    }

    /// <summary>
    /// Updates the base display grade depending on if it has components or not.
    /// </summary>
    /// <param name="bindable">GradeHeader control</param>
    /// <param name="oldValue">Old grade value</param>
    /// <param name="newValue">New grade value</param>
    private static void UpdateGrade(BindableObject bindable, object oldValue, object newValue)
    {
        var grade = (ToxGrade)newValue;
        var host = (GradeHeader)bindable;

        // Clearing first keeps badges and labels from a previous grade from piling up when the
        // value is reassigned.
        host.Children.Clear();

        if (grade == null)
        {
            return;
        }

        // The badges are always added before any text, whichever of the three text branches runs
        // below.
        host.Children.Add(GetHeadings(grade.Grade));

        if (!string.IsNullOrWhiteSpace(grade.Description))
        {
            var description = new Label
            {
                FontSize = 16,
                Text = grade.Description,
                TextColor = Constants.TextColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill
            };

            // A grade beginning with "All" shows its own text as a bold title above the
            // description, both stacked in column 1.
            if (grade.Grade.StartsWith("All"))
            {
                var layout = new StackLayout { Orientation = StackOrientation.Vertical };
                layout.HorizontalOptions = LayoutOptions.Fill;
                layout.Children.Add(new Label
                {
                    FontSize = 24,
                    Text = grade.Grade,
                    TextColor = Constants.TextColor,
                    FontFamily = "Inter-Bold",
                    FontAttributes = FontAttributes.Bold
                });
                layout.Children.Add(description);
                SetColumn(layout, 1);
                host.Children.Add(layout);

                return;
            }

            // A description of exactly "N/A" gets the same 24-point bold styling as a heading.
            if (description.Text == "N/A")
            {
                description.FontSize = 24;
                description.FontFamily = "Inter-Bold";
                description.FontAttributes = FontAttributes.Bold;
            }
            SetColumn(description, 1);
            host.Children.Add(description);

            return;
        }

        // Without a description, the raw grade string becomes the heading, so a grade of "3;4"
        // shows as "3;4" beside its two badges.
        var heading = new Label
        {
            FontSize = 24,
            Text = grade.Grade,
            TextColor = Constants.TextColor,
            FontFamily = "Inter-Bold",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill
        };
        SetColumn(heading, 1);
        host.Children.Add(heading);
    }

    /// <summary>
    /// Builds out the headers for grades if needed since some
    /// records don't have every component that we ask for.
    /// </summary>
    /// <param name="grade">Display grade</param>
    /// <returns>StackLayout</returns>
    private static StackLayout GetHeadings(string grade)
    {
        StackLayout layout = new StackLayout
        {
            Orientation = StackOrientation.Vertical
        };
        layout.HorizontalOptions = LayoutOptions.Start;
        layout.Margin = new Thickness(0, 0, 8, 0);

        // For example, "1;2" yields two circles labelled 1 and 2, and an empty string yields one
        // circle with empty text, because Split returns a single empty element.
        foreach (var h in grade.Split(';'))
        {
            var circle = new Circle { Diameter = 48 };
            // Only circles after the first get an 8-unit top margin, which spaces the badges
            // without padding the top of the stack.
            circle.Margin = new Thickness(0, layout.Children.Count == 0 ? 0 : 8, 0, 0);
            circle.VerticalOptions = LayoutOptions.Start;
            circle.BackgroundColor = Constants.GradeCollapsedColor;

            // Parts beginning with "All" or "No" swap their text for a glyph drawn in the icon
            // font, and every other part shows its own text in Inter-Bold.
            circle.Content = new Label
            {
                FontSize = 24,
                Text = h.StartsWith("All") ? "\uDB80\uDC0F" : h.StartsWith("No") ? "\uDB83\uDC65" : h,
                FontFamily = h.StartsWith("All") || h.StartsWith("No") ? "MaterialDesignIcons" : "Inter-Bold",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            layout.Children.Add(circle);
        }

        return layout;
    }
}
