/*
 * Tests the evaluate flow: picking a drug and a cancer, ticking labs, typing values and units,
 * then reading the ranked toxicities and the grade each one gets. InputWithLabs leaves the phone
 * on the input page with labs ticked. Evaluate types its inputs, taps Evaluate and goes back, so
 * one phone can be evaluated again and again with changed values. GradeOf and Group read the
 * result screen by position: the line after a toxicity's row, and the nearest group heading above
 * it.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace ImmunoTox.Tests {
    public class EvaluateTests {
        static string[] Lines(string screen) => Start.Lines(screen);

        /// <summary>
        /// The grade header shown under a result, such as "(2)", or null when it shows none.
        /// </summary>
        static string GradeOf(string screen, string toxicity) {
            var lines = Lines(screen);
            // The name must be followed by a space, so only the result row matches and a row
            // merely sharing the prefix does not.
            var row = Array.FindIndex(lines, l => l.StartsWith(toxicity + " "));
            Assert.True(row >= 0, $"{toxicity} is not listed");
            // A next line of "(2) Creatinine…" gives "(2)". With several numbers, as in "(1) (2)",
            // only the first is returned. A row on the last line makes the index fall outside the
            // array and throw.
            return lines[row + 1].StartsWith("(") ? lines[row + 1].Substring(0, 3) : null;
        }

        /// <summary>
        /// Last throws InvalidOperationException when no heading stands above the row, which is the
        /// case for results shown without labs.
        /// </summary>
        static string Group(string screen, string toxicity) =>
            Lines(screen).TakeWhile(l => !l.StartsWith(toxicity + " ")).Last(l => l == "Most Likely" || l == "Others");

        /// <summary>
        /// The input page with a drug and a cancer picked and the labs ticked.
        /// </summary>
        static Phone.Phone InputWithLabs(params string[] labs) {
            var phone = Start.Fresh();
            phone.Run("tap Evaluate Toxicity");
            phone.Run("pick Select a drug=Ipilimumab (Yervoy)");
            phone.Run("pick Select a cancer=Melanoma");
            phone.Run("tap Select Labs");
            foreach (var lab in labs) {
                // Lab rows read as mnemonic then a bracketed name, as in "[x] ALT (Alanine
                // aminotransferase)", so adding " (" aims the tap at that list row.
                phone.Run($"tap {lab} (");
            }
            phone.Run("back");
            return phone;
        }

        static string Evaluate(Phone.Phone phone, params string[] inputs) {
            foreach (var input in inputs) {
                phone.Run(input);
            }
            var screen = phone.Run("tap Evaluate");
            // Going back returns to the input page with the typed values kept, ready for the next
            // call.
            phone.Run("back");
            return screen;
        }

        [Fact]
        public void EvaluateWithoutLabsListsTheDrugsToxicitiesInItsOrder() {
            var phone = Start.Fresh();
            phone.Run("tap Evaluate Toxicity");
            var screen = phone.Run("pick Select a drug=Atezolizumab (Tecentriq)");
            var cancers = ((NavigationPage)((FlyoutPage)phone.App.MainPage).Detail).CurrentPage.FindByName<Picker>("_CancerPicker");

            // The cancer picker offers only the cancers of the picked drug.
            Assert.Equal(new[] { "Non-Small Cell Lung Cancer", "Urothelial Carcinoma" }, cancers.Items);
            // "(off)" marks the button as disabled until a cancer is also picked.
            Assert.Contains("[Evaluate] (off)", screen);
            Assert.Contains("[Evaluate]\n", phone.Run("pick Select a cancer=Urothelial Carcinoma"));
            // Picking another drug refills the cancers and clears the chosen one, which turns
            // Evaluate off again.
            Assert.Contains("[Evaluate] (off)", phone.Run("pick Select a drug=Ipilimumab (Yervoy)"));
            Assert.Equal(new[] { "Melanoma", "Renal Cell Carcinoma" }, cancers.Items);

            phone.Run("pick Select a cancer=Renal Cell Carcinoma");
            var lines = Lines(phone.Run("tap Evaluate"));
            var group = Array.IndexOf(lines, "Ipilimumab (Yervoy)");
            // Without labs, the results sit under the drug's heading in the drug's own order; only
            // each line's first word is compared.
            Assert.Equal(new[] { "Diarrhea", "Colitis", "Maculopapular", "Pruritus", "Hepatitis", "Hypothyroidism", "Nephritis" },
                lines.Skip(group + 1).Select(l => l.Split(' ')[0]).Take(7));
            // Without labs there is no "Most Likely" group.
            Assert.DoesNotContain("Most Likely", lines);
        }

        [Fact]
        public void ADrugIsTheOnePickedWhenAnotherSharesItsGenericName() {
            var phone = Start.Fresh();
            using (var db = new SQLite.SQLiteConnection(Constants.DatabasePath)) {
                // Adds a second drug with the same generic name but its own brand, linked to a
                // cancer. The result heading must show the brand that was picked, not the first
                // drug with that generic name.
                db.Insert(new Models.Immunotherapy { Id = 5, GenericName = "Nivolumab", BrandName = "Opdivo Qvantig" });
                db.Insert(new Models.ImmunotherapyCancer { Id = 11, ImmunotherapyId = 5, IOCancerTypeId = 1 });
            }
            phone.Run("tap Evaluate Toxicity");
            phone.Run("pick Select a drug=Nivolumab (Opdivo Qvantig)");
            phone.Run("pick Select a cancer=Melanoma");

            Assert.Contains("Nivolumab (Opdivo Qvantig)", Lines(phone.Run("tap Evaluate")));
        }

        [Fact]
        public void SelectLabsOpensAgainWhenTheDataHoldsOneLab() {
            var phone = Start.Fresh();
            using (var db = new SQLite.SQLiteConnection(Constants.DatabasePath)) {
                // Leaves only the ALT lab in the data.
                db.Table<Models.Lab>().Delete(l => l.Mnemonic != "ALT");
            }
            phone.Run("tap Evaluate Toxicity");
            phone.Run("tap Select Labs");
            phone.Run("tap ALT (");
            phone.Run("back");

            var screen = phone.Run("tap Select Labs");
            Assert.DoesNotContain("CRASH", screen);
            // The lab list opens again and still shows ALT ticked.
            Assert.Contains("[x] ALT (Alanine aminotransferase)", screen);
        }

        [Fact]
        public void EvaluateWithLabsRanksTheLikelyToxicitiesAndOpensThemOnTheirGrade() {
            var phone = InputWithLabs("ALT", "CREAT", "TSH");
            var lines = Lines(phone.Screen);
            // Each ticked lab gets a Value field; CREAT also gets a Baseline field and a line for
            // limits and unit.
            Assert.Contains("ALT <Value: > \uDB80\uDD40", lines);
            Assert.Contains("CREAT <Baseline: > <Value: > \uDB80\uDD40", lines);
            Assert.Contains("<LLN: > <ULN: > {Unit: }", lines);
            Assert.Contains("TSH <Value: > \uDB80\uDD40", lines);

            // The Value inputs go to ALT, CREAT and TSH in turn, as the kept "TSH <Value: 12>"
            // below bears out.
            phone.Run("type Value=200");
            phone.Run("type Baseline=1");
            phone.Run("type Value=2");
            phone.Run("pick Unit=mg/dL");
            phone.Run("type Value=12");
            var screen = phone.Run("tap Evaluate");

            lines = Lines(screen);
            // Toxicities with a grade come first under "Most Likely", each followed by its grade;
            // the rest follow under "Others" with no grade.
            Assert.Equal(new[] { "Most", "Hepatitis", "(2)", "Nephritis", "(2)", "Hypothyroidism", "(2)", "Others", "Diarrhea", "Colitis", "Maculopapular", "Pruritus" },
                lines.SkipWhile(l => l != "Most Likely").Select(l => l.Split(' ')[0]).Where(l => l.Length > 0));

            // Tapping a ranked result opens its grading with only the matched grade expanded.
            screen = phone.Run("tap Nephritis");
            Assert.Contains("(2) Creatinine above 1.5 and up to 3 x baseline \uDB80\uDD40\nManagement:\n• Hold immunotherapy\n", screen);
            Assert.Single(Lines(screen), "Management:");
            Assert.DoesNotContain("CRASH", screen);

            phone.Run("back");
            phone.Run("back");
            phone.Run("tap Select Labs");
            phone.Run("tap CREAT (");
            screen = phone.Run("back");
            // Unticking CREAT removes its row and leaves the value already typed for TSH in place.
            Assert.DoesNotContain("CREAT", screen);
            Assert.Contains("TSH <Value: 12>", screen);
        }

        [Fact]
        public void ChangedLimitsAndUnitAreThereAfterANewStart() {
            var phone = InputWithLabs("CREAT");
            phone.Run("pick Unit=µmol/L");
            phone.Run("type LLN=45");
            phone.Run("type ULN=90");

            // Again keeps the data folder, so the unit and limits set above must have been saved.
            phone = Start.Again();
            phone.Run("tap Evaluate Toxicity");
            phone.Run("tap Select Labs");
            phone.Run("tap CREAT (");
            var screen = phone.Run("back");
            // The re-ticked lab comes back with empty Baseline and Value; only limits and unit
            // persist.
            Assert.Contains("CREAT <Baseline: > <Value: > \uDB80\uDD40\n[Evaluate]", screen);
            Assert.Contains("<LLN: 45> <ULN: 90> {Unit: µmol/L}", phone.Run("tap CREAT"));
        }

        [Fact]
        public void BoundsAreMultiplesOfUlnFromJustAboveTheLowerToTheUpperInclusive() {
            var phone = InputWithLabs("ALT");

            var screen = Evaluate(phone, "type Value=56");
            // Too low a value gets no grade, yet the toxicity is still grouped as Most Likely.
            Assert.Null(GradeOf(screen, "Hepatitis"));
            Assert.Equal("Most Likely", Group(screen, "Hepatitis"));
            // 168 still gets grade 1 while 168.5 gets grade 2, so a bound's upper end is counted
            // and its lower end is not.
            Assert.Equal("(1)", GradeOf(Evaluate(phone, "type Value=168"), "Hepatitis"));
            Assert.Equal("(2)", GradeOf(Evaluate(phone, "type Value=168.5"), "Hepatitis"));
            Assert.Equal("(4)", GradeOf(Evaluate(phone, "type Value=50000"), "Hepatitis"));
        }

        [Fact]
        public void AnAddRuleAddsItsBoundsToTheUln() {
            var phone = InputWithLabs("TSH");

            // The TSH rules are checked one value apart: 20 stays in grade 2 and 21 moves up to
            // grade 3.
            Assert.Equal("(1)", GradeOf(Evaluate(phone, "type Value=10"), "Hypothyroidism"));
            Assert.Equal("(2)", GradeOf(Evaluate(phone, "type Value=20"), "Hypothyroidism"));
            Assert.Equal("(3)", GradeOf(Evaluate(phone, "type Value=21"), "Hypothyroidism"));
        }

        [Fact]
        public void BaselineRulesWeighOnlyTheUnitTheyAreWrittenIn() {
            var phone = InputWithLabs("CREAT");
            phone.Run("type Baseline=1");

            // With mg/dL, a baseline of 1 and a value of 4 give grade 3. Switching to µmol/L with
            // the same numbers gives no grade, since those rules weigh only mg/dL.
            Assert.Equal("(3)", GradeOf(Evaluate(phone, "pick Unit=mg/dL", "type Value=4"), "Nephritis"));
            Assert.Null(GradeOf(Evaluate(phone, "pick Unit=µmol/L"), "Nephritis"));
        }

        [Fact]
        public void TheWeightsOfEveryLabAddUpAndThePossibleGradeIsTheHighestThatGotWeight() {
            var phone = InputWithLabs("ALT", "AST", "TSH");
            var screen = Evaluate(phone, "type Value=200", "type Value=1000", "type Value=5");

            // ALT gives grade 2 a weight of 2, AST grade 4 a weight of 1: 3 in all, over TSH's 1.
            Assert.Equal("(4)", GradeOf(screen, "Hepatitis"));
            Assert.Equal("(1)", GradeOf(screen, "Hypothyroidism"));
            // Hepatitis' weight of 3 ranks it above Hypothyroidism's weight of 1.
            Assert.True(screen.IndexOf("Hepatitis ") < screen.IndexOf("Hypothyroidism "));
        }
    }
}
