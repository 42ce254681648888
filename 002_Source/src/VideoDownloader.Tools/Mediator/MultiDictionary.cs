using System;
using System.Collections.Generic;

namespace VideoDownloader.Tools.Mediator
{
    /// <summary>
    /// Maps each key to a list of values. Remove and RemoveAll drop a key once its list becomes
    /// empty.
    /// </summary>
    public class MultiDictionary<TKey, TValue> : Dictionary<TKey, List<TValue>>
    {
        /// <summary>
        /// adds an item to the list of the key, creating the list when needed
        /// </summary>
        /// <param name="key"></param>
        /// <param name="newItem"></param>
        public void Add(TKey key, TValue newItem)
        {
            // Also replaces a null list stored through the indexer, so the Add below has a list to
            // work on.
            EnsureListExists(key);

            this[key].Add(newItem);
        }

        /// <summary>
        /// links an object or callback
        /// so callbacks can be added to be executed when certain messages are fired
        /// </summary>
        /// <param name="key">message type</param>
        /// <param name="items">objects or callbacks</param>
        public void AddRange(TKey key, IEnumerable<TValue> items)
        {
            EnsureListExists(key);

            this[key].AddRange(items);
        }

        /// <summary>
        /// remove method
        /// </summary>
        /// <param name="key"></param>
        /// <param name="itemToRemove"></param>
        /// <returns></returns>
        public bool Remove(TKey key, TValue itemToRemove)
        {
            // Returns false only when the key is absent. It returns true even when the item was
            // not in the list.
            if (!ContainsKey(key))
            {
                return false;
            }

            this[key].Remove(itemToRemove);
            // Dropping the emptied key keeps ContainsKey true only while the key still has values.
            if (this[key].Count == 0)
            {
                // Resolves to Dictionary.Remove(TKey) and removes the whole entry.
                Remove(key);
            }

            return true;
        }

        /// <summary>
        /// remove method
        /// </summary>
        /// <param name="key"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        public bool RemoveAll(TKey key, Predicate<TValue> match)
        {
            // Returns true even when nothing matched, as long as the key exists.
            if (!ContainsKey(key))
            {
                return false;
            }

            this[key].RemoveAll(match);
            if (this[key].Count == 0)
            {
                Remove(key);
            }

            return true;
        }

        /// <summary>
        /// makes sure a list exists for the key
        /// </summary>
        /// <param name="key"></param>
        private void EnsureListExists(TKey key)
        {
            if (ContainsKey(key))
            {
                if (this[key] == null)
                {
                    this[key] = new List<TValue>();
                }
            }
            else
            {
                this[key] = new List<TValue>();
            }
        }
    }
}
