// Stand-in for Realm's attributes (Realms.PreserveAttribute, Realms.IgnoredAttribute).
using System;

namespace Realms
{
    /// <summary>
    /// Linker hint in Xamarin; kept only so the app's attributes compile.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public PreserveAttribute()
        {
        }
    }

    /// <summary>
    /// A member the store does not save.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class IgnoredAttribute : Attribute
    {
    }
}
