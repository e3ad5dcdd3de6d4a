/*
 * In-memory IDataStore<Toxicity> seeded with six sample toxicities. Every operation works on the
 * one list and returns an already completed task, and the add, update and delete methods always
 * report true. An update removes the entry with the same Id and then appends the new item, so the
 * updated item moves to the end of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ImmunoTox.Models;

namespace ImmunoTox.Services {
    public class MockDataStore : IDataStore<Toxicity> {
        readonly List<Toxicity> Toxicitys;

        public MockDataStore() {
            Toxicitys = new List<Toxicity>() {
                new Toxicity() { Id = 1, Name = "First Toxicity", Definition = "This is an Toxicity description."},
                new Toxicity() { Id = 2, Name = "Second Toxicity", Definition = "This is an Toxicity description."},
                new Toxicity() { Id = 3, Name = "Third Toxicity", Definition = "This is an Toxicity description."},
                new Toxicity() { Id = 4, Name = "Fourth Toxicity", Definition = "This is an Toxicity description."},
                new Toxicity() { Id = 5, Name = "Fifth Toxicity", Definition = "This is an Toxicity description."},
                new Toxicity() { Id = 6, Name = "Sixth Toxicity", Definition = "This is an Toxicity description."}
            };
        }

        public async Task<bool> AddItemAsync(Toxicity tox) {
            Toxicitys.Add(tox);

            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateItemAsync(Toxicity tox) {
            // If no item has that Id, oldItem is null, Remove finds nothing to remove, and the new
            // item is just appended.
            var oldItem = Toxicitys.Where((Toxicity arg) => arg.Id == tox.Id).FirstOrDefault();
            Toxicitys.Remove(oldItem);
            Toxicitys.Add(tox);

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(int id) {
            // A missing id leaves the list unchanged, yet the method still returns true.
            var oldItem = Toxicitys.Where((Toxicity arg) => arg.Id == id).FirstOrDefault();
            Toxicitys.Remove(oldItem);

            return await Task.FromResult(true);
        }

        public async Task<Toxicity> GetItemAsync(int id) {
            // Resolves to null when no item has the given id.
            return await Task.FromResult(Toxicitys.FirstOrDefault(s => s.Id == id));
        }

        public async Task<IEnumerable<Toxicity>> GetItemsAsync(bool forceRefresh = false) {
            // forceRefresh has no effect; the live list itself is returned, so callers see later
            // additions and removals.
            return await Task.FromResult(Toxicitys);
        }
    }
}
