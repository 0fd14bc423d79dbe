// Stand-in for Realms.RealmObject: a plain object that the file-backed store keeps.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Realms
{
    /// <summary>
    /// Base class of the stored objects. As in Realm, a getter-only IList&lt;T&gt; property starts as
    /// an empty list, so Json.NET can fill it and code can add to it.
    /// </summary>
    public class RealmObject
    {
        /// <summary>
        /// The store that manages this object (null while unmanaged). Not public, so Json.NET does
        /// not see it.
        /// </summary>
        internal RealmStore Owner;

        protected RealmObject()
        {
            foreach (var prop in RealmSchema.ListProperties(GetType()))
            {
                if (prop.GetValue(this) != null)
                    continue;
                var field = RealmSchema.BackingField(prop);
                if (field != null)
                    field.SetValue(this, Activator.CreateInstance(typeof(List<>).MakeGenericType(RealmSchema.ListItemType(prop.PropertyType))));
            }
        }

        /// <summary>
        /// True once the object was added to a Realm and until it is removed.
        /// </summary>
        internal bool IsManaged
        {
            get { return Owner != null; }
        }
    }
}
