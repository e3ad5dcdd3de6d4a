namespace ImmunoTox {
    /// <summary>
    /// The sections MainPage.NavigateFromMenu opens; the numbers are the ids its callers pass.
    /// </summary>
    public enum MenuItemType {
        Landing = 0,
        Home = Landing,
        Reports = Landing,
        BrowseToxicities = 1,
        Browse = BrowseToxicities,
        Abbreviations = 2,
        About = 3,
        AddInputValue = 4,
        AddLabValue = 5,
        MonitorPatient = 6,
        Monitor = MonitorPatient
    }
}
