/*
 * Asynchronous contract for storing items of type T: add, update, delete by integer id, and fetch
 * one or all.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MyMaths.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddAsync(T item);
        Task<bool> UpdateAsync(T item);
        Task<bool> DeleteAsync(int id);
        Task<T> GetAsync(int id);
        Task<IEnumerable<T>> GetAsync(bool forceRefresh = false);
    }
}
