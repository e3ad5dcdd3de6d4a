/*
 * Query layer over the app's SQLite tables. Most methods return the rows of one table, some
 * filtered by a foreign key and some ordered by a name column. Toxicities and disorders are cached
 * in static lists shared by all instances, so only the first load reads them from the database.
 * Every other table is queried on each call. GetAllDisorders and GetGradesForToxicity attach child
 * rows to their parents in memory after loading both sides.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using ImmunoTox.Models;


namespace ImmunoTox.Providers {
    public class ToxicityProvider : BaseProvider {
        /// <summary>
        /// Static caches that outlive the provider instance and connection that filled them;
        /// nothing here ever resets them to null.
        /// </summary>
        public static List<Disorder> _Disorders;
        public static List<Toxicity> _Toxicities;

        public async Task<List<Toxicity>> GetAllToxicities() {
            if (_Toxicities == null) {
                // The cached list itself is returned, so every caller shares the same instance.
                // ConfigureAwait(false) lets the continuation run off the caller's synchronization
                // context.
                _Toxicities = await Connection.Table<Toxicity>().ToListAsync().ConfigureAwait(false);
            }

            return _Toxicities;
        }

        public async Task<List<Disorder>> GetAllDisorders(bool loadToxicities) {
            if (_Disorders == null) {
                _Disorders = await Connection.Table<Disorder>().ToListAsync().ConfigureAwait(false);
            }

            // With loadToxicities, each disorder's child list is cleared and rebuilt on every
            // call, so repeated calls don't duplicate entries. E.g. disorder 3 receives every
            // toxicity whose DisorderId is 3, and a disorder with none ends with an empty list.
            if (loadToxicities) {
                var toxicities = await GetAllToxicities();
                foreach (var disorder in _Disorders) {
                    disorder.Toxicities.Clear();
                    disorder.Toxicities.AddRange(toxicities.Where(t => t.DisorderId == disorder.Id));
                }

            }
            return _Disorders;
        }

        public Task<List<DiagnosticWorkUp>> GetAllWorkUps() {
            return Connection.Table<DiagnosticWorkUp>().ToListAsync();
        }

        public Task<List<DiagnosticWorkUp>> GetWorkUpsForToxicity(int toxId) {
            // sqlite-net translates the lambda into a WHERE clause, so the filtering happens in
            // the database rather than in memory.
            return Connection.Table<DiagnosticWorkUp>().Where(t => t.ToxicityId == toxId).ToListAsync();
        }

        public Task<List<ToxicitiyDrugOrder>> GetToxicitiesOrder(int drugId) {
            return Connection.Table<ToxicitiyDrugOrder>().Where(t => t.ImmunotherapyId == drugId).ToListAsync();
        }

        public Task<List<AdditionalConsideration>> GetAllConsiderations() {
            return Connection.Table<AdditionalConsideration>().ToListAsync();
        }

        public Task<List<AdditionalConsideration>> GetConsiderationsForToxicity(int toxId) {
            return Connection.Table<AdditionalConsideration>().Where(t => t.ToxicityId == toxId).ToListAsync();
        }


        public Task<List<ToxGrade>> GetAllGrades() {
            return Connection.Table<ToxGrade>().ToListAsync();
        }

        public async Task<List<ToxGrade>> GetGradesForToxicity(int toxId) {
            // Two queries are used: first the grades of the toxicity, then the managements of all
            // those grades at once. Each grade then receives only the managements whose GradeId
            // matches its own Id.
            var grades = await Connection.Table<ToxGrade>().Where(t => t.ToxicityId == toxId).ToListAsync();
            var managements = await GetManagementsForGrades(grades.Select(g => g.Id));
            foreach (var grade in grades) {
                grade.Managements.AddRange(managements.Where(m => m.GradeId == grade.Id));
            }

            return grades;
        }

        public Task<List<Management>> GetAllManagements() {
            return Connection.Table<Management>().ToListAsync();
        }

        public Task<List<Management>> GetManagementsForGrades(IEnumerable<int> gradeIds) {
            // Contains on the id sequence becomes an SQL IN list; an empty sequence matches no
            // rows.
            return Connection.Table<Management>().Where(m => gradeIds.Contains(m.GradeId)).ToListAsync();
        }


        public Task<List<Abbreviation>> GetAllAbbreviations() {
            return Connection.Table<Abbreviation>().ToListAsync();
        }

        public Task<List<Immunotherapy>> GetAllImmunotherapies() {
            // Sorted by GenericName in SQL; InputViewModel builds its drug list in this order.
            return Connection.Table<Immunotherapy>().OrderBy(i => i.GenericName).ToListAsync();
        }

        public Task<List<CancerType>> GetAllCancerTypes() {
            return Connection.Table<CancerType>().OrderBy(i => i.Name).ToListAsync();
        }

        public Task<List<ImmunotherapyCancer>> GetAllImmunoCancerTypes() {
            return Connection.Table<ImmunotherapyCancer>().ToListAsync();
        }

        public Task<List<Lab>> GetAllLabs() {
            return Connection.Table<Lab>().OrderBy(l => l.Mnemonic).ToListAsync();
        }

        public Task<List<Unit>> GetAllUnits() {
            return Connection.Table<Unit>().ToListAsync();
        }

        public Task<List<LabUnit>> GetAllLabUnits() {
            return Connection.Table<LabUnit>().ToListAsync();
        }

        public Task<List<ToxLab>> GetToxForLabs(IEnumerable<int> labIds) {
            return Connection.Table<ToxLab>().Where(t => labIds.Contains(t.LabId)).ToListAsync();
        }

        public async Task<bool> UpdateLab(Lab lab) {
            // UpdateAsync returns the number of rows changed, so the result is true when at least
            // one row was updated.
            var count = await Connection.UpdateAsync(lab);
            return count > 0;
        }
        
    }
}
