// Stand-in for Realms.Realm: a small file-backed object store (see RealmStore).
using System;
using System.Linq;

namespace Realms
{
    /// <summary>
    /// A view on the shared store of one file. Objects added become managed: the store keeps
    /// the instance itself, and saves its current state at every commit.
    /// </summary>
    public class Realm : IDisposable
    {
        readonly RealmStore store;

        public RealmConfiguration Config { get; private set; }

        Realm(RealmConfiguration config, RealmStore store)
        {
            Config = config;
            this.store = store;
        }

        public static Realm GetInstance(RealmConfiguration config = null)
        {
            if (config == null)
                config = new RealmConfiguration();
            return new Realm(config, RealmStore.For(config.DatabasePath, config.SchemaVersion));
        }

        public bool IsInTransaction
        {
            get { return store.InWriteOnThisThread; }
        }

        /// <summary>
        /// A snapshot of the managed objects of that class (the objects themselves, not copies).
        /// </summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (store.Sync)
                return store.ClassList(typeof(T)).Cast<T>().ToList().AsQueryable();
        }

        /// <summary>
        /// The object itself becomes managed. There are no primary keys, so update adds too.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            store.EnsureInWrite();
            if (obj.Owner == store)
                return obj;
            if (obj.Owner != null)
                throw new InvalidOperationException("Realm: the object is already managed by another Realm.");
            var type = obj.GetType();
            if (Config.ObjectClasses != null && !Config.ObjectClasses.Contains(type))
                throw new ArgumentException("Realm: the class " + type.FullName + " is not in the ObjectClasses of this configuration.");
            lock (store.Sync)
            {
                store.ClassList(type).Add(obj);
                obj.Owner = store;
            }
            return obj;
        }

        public void Remove(RealmObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            store.EnsureInWrite();
            if (obj.Owner != store)
                throw new ArgumentException("Realm: the object is not managed by this Realm.");
            lock (store.Sync)
            {
                store.ClassList(obj.GetType()).Remove(obj);
                obj.Owner = null;
            }
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            store.EnsureInWrite();
            lock (store.Sync)
            {
                var list = store.ClassList(typeof(T));
                foreach (var obj in list)
                    obj.Owner = null;
                list.Clear();
            }
        }

        /// <summary>
        /// Starts a write; other threads' writes wait until this one is committed or disposed.
        /// </summary>
        public Transaction BeginWrite()
        {
            store.BeginWrite();
            return new Transaction(store);
        }

        public void Write(Action action)
        {
            using (var transaction = BeginWrite())
            {
                action();
                transaction.Commit();
            }
        }

        public void Dispose()
        {
        }
    }
}
