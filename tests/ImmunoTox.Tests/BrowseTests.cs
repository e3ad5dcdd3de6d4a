/*
 * Drives the app through the line-based phone to browse, search and open toxicities and to list
 * abbreviations, then checks the printed screen text. Each test starts from Start.Fresh, so it
 * gets a new data folder and empty provider caches. It then sends inputs in the order a user
 * would, and each input acts on the page the one before it left shown. Lines and Rows turn screen
 * text into arrays that can be compared. Shown reaches into the Xamarin.Forms page tree for what
 * text cannot show, such as bold fonts and layout.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace ImmunoTox.Tests {
    public class BrowseTests {
        /// <summary>
        /// The expected list rows in screen order, each disorder followed by its toxicities.
        /// Toxicity names end in a space, so a line counts as that toxicity only when text follows
        /// the name; disorder names have no trailing space.
        /// </summary>
        static readonly string[] Everything = {
            "Gastrointestinal", "Colitis ", "Diarrhea ", "Hepatic", "Hepatitis ", "Skin", "Maculopapular Rash ",
            "Pruritus ", "Endocrine", "Hypothyroidism ", "Renal", "Nephritis "
        };

        static string[] Lines(string screen) => Start.Lines(screen);

        /// <summary>
        /// The list rows, each shortened to the first of the expected names it starts with.
        /// </summary>
        static string[] Rows(string screen) =>
            Lines(screen).Select(l => Everything.FirstOrDefault(l.StartsWith)).Where(r => r != null).ToArray();

        /// <summary>
        /// Assumes MainPage is a FlyoutPage whose Detail is a NavigationPage; CurrentPage is the
        /// top of that stack, the page the last input opened. Any other page layout makes the casts
        /// throw InvalidCastException.
        /// </summary>
        static Page Shown(Phone.Phone phone) => ((NavigationPage)((FlyoutPage)phone.App.MainPage).Detail).CurrentPage;

        [Fact]
        public void BrowseListsEveryToxicityUnderItsDisorder() {
            var phone = Start.Fresh();
            // The full list shows all twelve rows, with each disorder heading standing above its
            // toxicities.
            var screen = phone.Run("tap Browse Toxicities");

            Assert.Contains("== Toxicities ==", screen);
            Assert.Equal(Everything, Rows(screen));
        }

        [Fact]
        public void SearchKeepsADisordersGroupOrTheToxicitiesThatMatchAndClearingShowsAll() {
            var phone = Start.Fresh();
            phone.Run("tap Browse Toxicities");

            // "HEPAT" in capitals still finds Hepatitis, so case is ignored, and the disorder
            // heading stays above the kept row. "colon" keeps Colitis although neither name
            // contains it, so the match looks past the names shown.
            Assert.Equal(new[] { "Hepatic", "Hepatitis " }, Rows(phone.Run("type Search...=HEPAT")));
            Assert.Equal(new[] { "Gastrointestinal", "Colitis " }, Rows(phone.Run("type Search...=colon")));
            Assert.Equal(new[] { "Skin", "Maculopapular Rash ", "Pruritus " }, Rows(phone.Run("type Search...=rash")));
            // A search of only spaces counts as empty and shows every row.
            Assert.Equal(Everything, Rows(phone.Run("type Search...=  ")));
            phone.Run("type Search...=renal");
            // Clearing the field after a search that narrowed the list brings every row back.
            Assert.Equal(Everything, Rows(phone.Run("type Search...=")));
        }

        [Fact]
        public void AToxicitysGeneralInfoBulletsItsLinesButHeadingsAndDashes() {
            var phone = Start.Fresh();
            phone.Run("tap Browse Toxicities");
            var lines = Lines(phone.Run("tap Hepatitis"));

            Assert.Equal("== Hepatitis ==", lines[0]);
            // Plain sentences and "•" lines show the bulleting rule: ordinary lines gain a bullet,
            // a heading ending in a colon does not, and a line already starting with "- " keeps
            // its dash.
            Assert.Contains("Liver inflammation shown by a rise in transaminases, with or without a rise in bilirubin.", lines);
            Assert.Contains("• Liver tests: ALT, AST and bilirubin", lines);
            Assert.Contains("Rule out other causes:", lines);
            Assert.Contains("- Viral hepatitis serology", lines);
            Assert.Contains("• Taper steroids over at least 4 weeks", lines);
            Assert.Contains("- Infliximab is avoided in hepatitis", lines);
            // Work-ups sit as StackLayouts of Labels inside _DiagnosticWorkUps. Single throws if
            // the heading is found twice or not at all, and the test also checks that it is bold.
            var heading = Shown(phone).FindByName<StackLayout>("_DiagnosticWorkUps").Children
                .SelectMany(c => ((StackLayout)c).Children).OfType<Label>().Single(l => l.Text == "Rule out other causes:");
            Assert.Equal(FontAttributes.Bold, heading.FontAttributes);
        }

        [Fact]
        public void AToxicityWithNoConsiderationsShowsItsWorkUpsOnceWhenOpenedAgain() {
            var phone = Start.Fresh();
            // Deletes Hepatitis' additional considerations directly in the database file before
            // the first browse. The connection is disposed before the app reads, so the page opens
            // with no considerations.
            using (var db = new SQLite.SQLiteConnection(Constants.DatabasePath)) {
                var hepatitis = db.Table<Models.Toxicity>().First(t => t.Name == "Hepatitis").Id;
                db.Table<Models.AdditionalConsideration>().Delete(c => c.ToxicityId == hepatitis);
            }
            phone.Run("tap Browse Toxicities");
            phone.Run("tap Hepatitis");
            phone.Run("back");

            // Opening, leaving and reopening the page must still show the work-up heading exactly
            // once, so a second opening does not add the work-ups again.
            Assert.Single(Lines(phone.Run("tap Hepatitis")), "Rule out other causes:");
        }

        [Fact]
        public void GradingShowsTheNoteTheHeadersAndExpandsManagements() {
            var phone = Start.Fresh();
            phone.Run("tap Browse Toxicities");
            phone.Run("tap Hepatitis");
            var screen = phone.Run("tap Grading");

            Assert.Contains("Grade by the highest of ALT and AST, as multiples of the upper limit of normal.", screen);
            Assert.Contains("(2) ALT or AST above 3 and up to 5 x ULN \uDB80\uDD40", screen);
            // On first showing, every grade's managements are collapsed.
            Assert.DoesNotContain("Management:", screen);

            // Tapping a grade's title expands that grade, showing "Management:" and its lines
            // under the header.
            screen = phone.Run("tap ALT or AST above 3 and up to 5 x ULN");
            Assert.Contains("(2) ALT or AST above 3 and up to 5 x ULN \uDB80\uDD40\nManagement:\n• Hold immunotherapy\nCheck liver tests every 3 days:\n- ALT, AST and bilirubin\n", screen);
            // Only the tapped grade expands, so "Management:" appears once.
            Assert.Single(Lines(screen), "Management:");

            phone.Run("back");
            phone.Run("back");
            // Two backs return from grading and info to the toxicity list.
            phone.Run("tap Diarrhea");
            // A grade row can carry more than one grade number, as Diarrhea's "(1) (2)" shows.
            Assert.Contains("(1) (2) Up to 6 extra stools a day over baseline", phone.Run("tap Grading"));
        }

        [Fact]
        public void AToxicityOpenedFromASearchStartsOnGrading() {
            var phone = Start.Fresh();
            phone.Run("tap Browse Toxicities");
            // The search for "spots" still keeps Maculopapular Rash in the list.
            phone.Run("type Search...=spots");
            var lines = Lines(phone.Run("tap Maculopapular Rash"));

            // A toxicity opened from a search starts on its grading page, so the general info
            // bullets are absent.
            Assert.DoesNotContain("• Full skin examination", lines);
            // The All grade's title stands above its description; N/A stands alone, with no arrow.
            Assert.Contains("(\uDB80\uDC0F) All Grades Emollients and sun protection for every patient with a rash \uDB80\uDD40", lines);
            Assert.Contains("(4) N/A", lines);
            // Each grade sits in a Frame holding an ExpandableView whose PrimaryView is a
            // GradeHeader; First takes the All grade at the top.
            var all = Shown(phone).FindByName<StackLayout>("_GradesArea").Children.OfType<Frame>()
                .Select(f => ((Expandable.ExpandableView)f.Content).PrimaryView).Cast<Views.GradeHeader>().First();
            // The vertical stack in grid column 1 holds the title above the description.
            var stacked = all.Children.OfType<StackLayout>().Single(s => s.Orientation == StackOrientation.Vertical && Grid.GetColumn(s) == 1);
            Assert.Equal(new[] { "All Grades", "Emollients and sun protection for every patient with a rash" },
                stacked.Children.Cast<Label>().Select(l => l.Text));
        }

        [Fact]
        public void AbbreviationsAreGroupedCountedAndSearched() {
            var phone = Start.Fresh();
            phone.Run("menu");
            var lines = Lines(phone.Run("tap Abbreviations"));

            // The header carries the entry count: fifteen when no search is set.
            Assert.Equal("== Abbreviations == [15]", lines[0]);
            // Skip(2) passes the header and the search line; each entry follows its first letter's
            // group row, as abbreviation then meaning.
            Assert.Equal(new[] { "A", "AKI", "Acute kidney injury", "ALT" }, lines.Skip(2).Take(4));

            // "LIMIT" matches two meanings whatever the case. The count drops to 2, and only the
            // letter groups holding a match remain; empty lines are dropped before comparing.
            lines = Lines(phone.Run("type Search...=LIMIT"));
            Assert.Equal(new[] { "== Abbreviations == [2]", "<Search...: LIMIT>", "L", "LLN", "Lower limit of normal", "U", "ULN", "Upper limit of normal" },
                lines.Where(l => l.Length > 0));

            Assert.Equal("== Abbreviations == [15]", Lines(phone.Run("type Search...="))[0]);
        }
    }
}
