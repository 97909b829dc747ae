// Stand-in for the CMS host's data store: an identity and a store kept in memory for the life of
// the process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace EPiServer.Data
{
    public class Identity
    {
        private readonly Guid value;

        public Identity() : this(Guid.NewGuid())
        {
        }

        private Identity(Guid value)
        {
            this.value = value;
        }

        public static Identity Parse(string value)
        {
            return new Identity(Guid.Parse(value));
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public override bool Equals(object obj)
        {
            var other = obj as Identity;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        Identity Id { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EPiServerDataStoreAttribute : Attribute
    {
        public bool AutomaticallyCreateStore { get; set; }

        public bool AutomaticallyRemapStore { get; set; }
    }

    /// <summary>
    /// Holds the objects saved for one type, by identity.
    /// </summary>
    public class DynamicDataStore
    {
        private readonly ConcurrentDictionary<Identity, IDynamicData> items = new ConcurrentDictionary<Identity, IDynamicData>();

        /// <summary>
        /// Gives the object an identity when it has none; an object with a stored identity
        /// replaces the stored one.
        /// </summary>
        public void Save(IDynamicData value)
        {
            if (value.Id == null)
                value.Id = new Identity();
            items[value.Id] = value;
        }

        public IEnumerable<T> LoadAll<T>()
        {
            return items.Values.OfType<T>().ToList();
        }

        public void Delete(Identity id)
        {
            IDynamicData removed;
            items.TryRemove(id, out removed);
        }
    }

    public static class DynamicDataStoreExtensions
    {
        private static readonly ConcurrentDictionary<Type, DynamicDataStore> stores = new ConcurrentDictionary<Type, DynamicDataStore>();

        public static DynamicDataStore GetOrCreateStore(this Type type)
        {
            return stores.GetOrAdd(type, x => new DynamicDataStore());
        }
    }
}
