// Stand-in for Realms.Transaction: Commit saves the store to its file, Dispose without Commit rolls back.
using System;

namespace Realms
{
    public class Transaction : IDisposable
    {
        RealmStore store;

        internal Transaction(RealmStore store)
        {
            this.store = store;
        }

        public void Commit()
        {
            if (store == null)
                throw new InvalidOperationException("Realm: the transaction is already finished.");
            var s = store;
            store = null;
            s.Commit();
        }

        public void Rollback()
        {
            if (store == null)
                throw new InvalidOperationException("Realm: the transaction is already finished.");
            var s = store;
            store = null;
            s.Rollback();
        }

        public void Dispose()
        {
            if (store != null)
                Rollback();
        }
    }
}
