/*
 * Checks the seeded SQLite data through ToxicityProvider. A first start fills every table the
 * provider reads, a second start on the same data folder adds no row, and each lab rule refers to
 * rows that exist. Counts clears the provider's static disorder and toxicity caches before
 * reading, so its numbers come from the database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ImmunoTox.Providers;
using Xunit;

namespace ImmunoTox.Tests {
    public class DatabaseTests {
        /// <summary>
        /// The counts keep a fixed order, so two lists from different starts compare table by
        /// table.
        /// </summary>
        static async Task<List<int>> Counts() {
            // Without this reset, the disorders and toxicities cached by the app's own start would
            // be counted instead of what the file holds.
            ToxicityProvider._Disorders = null;
            ToxicityProvider._Toxicities = null;
            using var provider = new ToxicityProvider();
            var labs = await provider.GetAllLabs();
            return new List<int> {
                (await provider.GetAllDisorders(false)).Count, (await provider.GetAllToxicities()).Count,
                (await provider.GetAllGrades()).Count, (await provider.GetAllManagements()).Count,
                (await provider.GetAllWorkUps()).Count, (await provider.GetAllConsiderations()).Count,
                (await provider.GetAllImmunotherapies()).Count, (await provider.GetAllCancerTypes()).Count,
                (await provider.GetAllImmunoCancerTypes()).Count, (await provider.GetToxicitiesOrder(1)).Count,
                labs.Count, (await provider.GetAllUnits()).Count, (await provider.GetAllLabUnits()).Count,
                (await provider.GetToxForLabs(labs.Select(l => l.Id))).Count, (await provider.GetAllAbbreviations()).Count
            };
        }

        [Fact]
        public async Task FirstStartFillsEveryTableAndALaterStartAddsNoRow() {
            Start.Fresh();
            var counts = await Counts();
            Assert.All(counts, count => Assert.True(count > 0));

            // Again keeps the same data folder, so equal counts show a later start seeds no rows
            // twice.
            Start.Again();
            Assert.Equal(counts, await Counts());
        }

        [Fact]
        public async Task EveryLabRulePointsAtAGradeALabAndAUnitThatExist() {
            Start.Fresh();
            using var provider = new ToxicityProvider();
            var labs = await provider.GetAllLabs();
            var grades = await provider.GetAllGrades();
            var units = await provider.GetAllUnits();
            foreach (var rule in await provider.GetToxForLabs(labs.Select(l => l.Id))) {
                // A rule's grade must exist and belong to the rule's own toxicity.
                Assert.Contains(grades, g => g.Id == rule.GradeId && g.ToxicityId == rule.ToxicityId);
                Assert.Contains(units, u => u.Id == rule.UnitId);
                // A rule that has a Modifier must also have a TypeOfEvaluation.
                Assert.True(string.IsNullOrEmpty(rule.Modifier) || rule.TypeOfEvaluation != null);
            }
        }
    }
}
