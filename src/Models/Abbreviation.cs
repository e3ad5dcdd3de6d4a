/*
 * SQLite row model for the Abbreviations table, pairing a mnemonic with its meaning.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("Abbreviations")]
    public class Abbreviation {
        public int Id { get; set; }
        public string Mnemonic { get; set; } 
        public string Meaning { get; set; }
    }
}
