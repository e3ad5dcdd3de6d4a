namespace ImmunoTox.Converters {
    /// <summary>
    /// A menu item's IsSelected to its background colour: the same rule as for any selection.
    /// </summary>
    public class SelectedMenuItemConverter : SelectionBoolToBackgroundColorConverter {
    }
}
