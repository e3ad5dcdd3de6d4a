/*
 * SQLite row model for the Disorders table; the constructor creates the Toxicities list, which
 * ToxicityProvider.GetAllDisorders fills in memory.
 */
using SQLite;
using System.Collections.Generic;

namespace ImmunoTox.Models {
    [Table("Disorders")]
    public class Disorder {
        public Disorder() {
            Toxicities = new List<Toxicity>();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Toxicity> Toxicities { get; }
    }
}
