// Stand-in for Realm's schema handling: which members of a RealmObject are stored, and their JSON form.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Realms
{
    /// <summary>
    /// Stored members: public readable properties that have a public setter, or that are
    /// IList&lt;T&gt; (getter-only lists as in Realm), and are not [Ignored]. Linked RealmObjects and
    /// lists of them are saved inside their owner.
    /// </summary>
    internal static class RealmSchema
    {
        static readonly ConcurrentDictionary<Type, PropertyInfo[]> stored = new ConcurrentDictionary<Type, PropertyInfo[]>();
        static readonly ConcurrentDictionary<Type, PropertyInfo[]> lists = new ConcurrentDictionary<Type, PropertyInfo[]>();

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            Culture = CultureInfo.InvariantCulture,
            DateParseHandling = DateParseHandling.None,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
        });

        internal static bool IsListType(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>);
        }

        internal static Type ListItemType(Type listType)
        {
            return listType.GetGenericArguments()[0];
        }

        internal static FieldInfo BackingField(PropertyInfo prop)
        {
            return prop.DeclaringType.GetField("<" + prop.Name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Getter-only IList&lt;T&gt; properties, which the RealmObject constructor fills.
        /// </summary>
        internal static PropertyInfo[] ListProperties(Type type)
        {
            return lists.GetOrAdd(type, t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.SetMethod == null && IsListType(p.PropertyType))
                .ToArray());
        }

        internal static PropertyInfo[] StoredProperties(Type type)
        {
            return stored.GetOrAdd(type, t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null
                    && p.GetCustomAttribute<IgnoredAttribute>() == null
                    && (p.GetSetMethod() != null || (p.SetMethod == null && IsListType(p.PropertyType))))
                .ToArray());
        }

        internal static JObject Serialize(RealmObject obj)
        {
            var jo = new JObject();
            foreach (var prop in StoredProperties(obj.GetType()))
            {
                object value = prop.GetValue(obj);
                if (value != null && IsListType(prop.PropertyType))
                {
                    var array = new JArray();
                    foreach (var item in (IEnumerable)value)
                        array.Add(ToToken(item));
                    jo[prop.Name] = array;
                }
                else
                    jo[prop.Name] = ToToken(value);
            }
            return jo;
        }

        static JToken ToToken(object value)
        {
            if (value == null)
                return JValue.CreateNull();
            var ro = value as RealmObject;
            // Unlike Realm, where a linked object is managed in its own class and shared by every
            // object that links to it, here the linked object is written inside its owner, so each
            // load makes a separate copy for each link.
            if (ro != null)
                return Serialize(ro);
            return JToken.FromObject(value, Serializer);
        }

        /// <summary>
        /// Sets every stored property of target that the JSON holds; lists are emptied and refilled.
        /// </summary>
        internal static void Populate(RealmObject target, JObject jo)
        {
            foreach (var prop in StoredProperties(target.GetType()))
            {
                JToken token;
                if (!jo.TryGetValue(prop.Name, out token))
                    continue;

                if (IsListType(prop.PropertyType))
                {
                    var itemType = ListItemType(prop.PropertyType);
                    var list = prop.GetValue(target) as IList;
                    if (list == null || prop.GetSetMethod() != null)
                    {
                        if (token.Type == JTokenType.Null && prop.GetSetMethod() != null)
                        {
                            prop.SetValue(target, null);
                            continue;
                        }
                        if (prop.GetSetMethod() == null)
                            continue;
                        list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                        prop.SetValue(target, list);
                    }
                    list.Clear();
                    if (token.Type == JTokenType.Array)
                    {
                        foreach (var item in (JArray)token)
                            list.Add(FromToken(itemType, item));
                    }
                }
                else
                    prop.SetValue(target, FromToken(prop.PropertyType, token));
            }
        }

        internal static object FromToken(Type type, JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(RealmObject).IsAssignableFrom(type))
            {
                var obj = (RealmObject)Activator.CreateInstance(type, true);
                Populate(obj, (JObject)token);
                return obj;
            }
            return token.ToObject(type, Serializer);
        }
    }
}
