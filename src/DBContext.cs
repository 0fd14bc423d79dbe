/*
 * Opens the local Realm file "riu2.realm", listing the model classes it stores and the schema
 * version 6.
 */
using Realms;
using System;

namespace Zenbedex
{
    class DBContext
    {
        /// <summary>
        /// Shared by every call; GetDBFromCore sets its class list and version again each time
        /// before opening.
        /// </summary>
        static RealmConfiguration config = new RealmConfiguration("riu2.realm");

        internal static Realm GetDBFromCore()
        {
            config.ObjectClasses = new Type[] {
                typeof(Store),
                typeof(StoreDetail),
                typeof(Category),
                typeof(Region),
                typeof(Province),
                typeof(RealmUser),
                typeof(RealmUserCard)
            };

            // Realm refuses to open a file whose stored schema differs unless this number is
            // raised and a migration is handled.
            config.SchemaVersion = 6;

            return Realm.GetInstance(config);
        }
    }
}
