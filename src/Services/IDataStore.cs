/*
 * Async add, update, delete and lookup of items of type T by int id, where each change reports its
 * success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ImmunoTox.Services {
    public interface IDataStore<T> {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(int id);
        Task<T> GetItemAsync(int id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
