using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ImmunoTox.Models;
using SQLite;

namespace ImmunoTox.Data {
    /// <summary>
    /// Creates the database at Constants.DatabasePath on the app's first start, from the data
    /// shipped in the assembly; an existing file, with the lab limits the user saved, is kept.
    /// </summary>
    public static class Database {
        static readonly Type[] Tables = {
            typeof(Disorder), typeof(Toxicity), typeof(ToxGrade), typeof(Management),
            typeof(DiagnosticWorkUp), typeof(AdditionalConsideration), typeof(Immunotherapy),
            typeof(CancerType), typeof(ImmunotherapyCancer), typeof(ToxicitiyDrugOrder), typeof(Lab),
            typeof(Unit), typeof(LabUnit), typeof(ToxLab), typeof(Abbreviation)
        };

        public static void Create() {
            if (File.Exists(Constants.DatabasePath)) {
                return;
            }

            Dictionary<string, JsonElement> data;
            using (var stream = typeof(Database).Assembly.GetManifestResourceStream("ImmunoTox.Data.ImmunoTox.json")) {
                data = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(stream);
            }

            using (var connection = new SQLiteConnection(Constants.DatabasePath)) {
                // The rows of each table are listed in the data file under the model's class name.
                foreach (var table in Tables) {
                    connection.CreateTable(table);
                    var rows = (IEnumerable)data[table.Name].Deserialize(typeof(List<>).MakeGenericType(table));
                    connection.InsertAll(rows, table);
                }
            }
        }
    }
}
