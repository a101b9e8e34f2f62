// Stand-in for Siaqodb (namespace Sqo), the embedded object database the patient app keeps its
// patients, reports, training counts and top-ups in. A small working object store: objects live in
// memory in insertion order (one instance per stored object, so queries hand back the same
// instances and entities compare with ==), and the whole store is written to a JSON file in the
// database folder after every change and read back when the folder is opened again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace Sqo
{
    public class Siaqodb
    {
        private const string FileName = "siaqodb.json";

        private readonly object gate = new object();
        private readonly List<object> objects = new List<object>();
        // Highest OID handed out per type, so a deleted object's OID is never given again.
        private readonly Dictionary<string, int> lastOids = new Dictionary<string, int>();
        private readonly string folder;
        private readonly string filePath;

        /// <summary>Opens (or creates) the database kept in the given folder.</summary>
        public Siaqodb(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("Siaqodb needs a database folder", nameof(path));
            folder = path;
            Directory.CreateDirectory(folder);
            filePath = Path.Combine(folder, FileName);
            Load();
        }

        /// <summary>
        /// Inserts the object, or updates it when this instance (or, for an entity with an OID, an
        /// object of the same type and OID) was stored before. An entity gets its OID on first store.
        /// Entities it references that were never stored are inserted first.
        /// </summary>
        public void StoreObject(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            lock (gate)
            {
                StoreCore(obj, new HashSet<object>(ReferenceEqualityComparer.Instance), true);
                Save();
            }
        }

        /// <summary>Removes the stored object (matched by instance, else by type and OID).</summary>
        public void Delete(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            lock (gate)
            {
                int index = IndexOf(obj);
                if (index < 0)
                    return;
                objects.RemoveAt(index);
                Save();
            }
        }

        /// <summary>Number of stored objects of type T.</summary>
        public int Count<T>()
        {
            lock (gate)
            {
                int n = 0;
                foreach (var o in objects)
                    if (o is T)
                        n++;
                return n;
            }
        }

        /// <summary>All stored objects of type T, in the order they were first stored.</summary>
        public ISqoQuery<T> Cast<T>()
        {
            return new SqoQuery<T>(() => Snapshot<T>());
        }

        /// <summary>Closes the database; the file already holds every change, so nothing is left to write.</summary>
        public void Close()
        {
        }

        private List<T> Snapshot<T>()
        {
            lock (gate)
            {
                var list = new List<T>();
                foreach (var o in objects)
                    if (o is T t)
                        list.Add(t);
                return list;
            }
        }

        private void StoreCore(object obj, HashSet<object> visiting, bool update)
        {
            if (!visiting.Add(obj))
                return;
            int index = IndexOf(obj);
            if (index >= 0 && !update)
                return;

            // Entities this one points to are stored first, so they exist as objects of their own.
            foreach (var referenced in ReferencedEntities(obj))
                if (IndexOf(referenced) < 0)
                    StoreCore(referenced, visiting, false);

            index = IndexOf(obj);
            if (index >= 0)
            {
                objects[index] = obj;
                return;
            }
            var oid = OidMember(obj.GetType());
            if (oid != null && oid.Get(obj) == 0)
                oid.Set(obj, NextOid(obj.GetType(), oid));
            objects.Add(obj);
        }

        private int IndexOf(object obj)
        {
            for (int i = 0; i < objects.Count; i++)
                if (ReferenceEquals(objects[i], obj))
                    return i;
            var oid = OidMember(obj.GetType());
            if (oid == null)
                return -1;
            int id = oid.Get(obj);
            if (id == 0)
                return -1;
            for (int i = 0; i < objects.Count; i++)
                if (objects[i].GetType() == obj.GetType() && oid.Get(objects[i]) == id)
                    return i;
            return -1;
        }

        private int NextOid(Type type, OidAccess oid)
        {
            lastOids.TryGetValue(type.FullName, out int max);
            foreach (var o in objects)
                if (o.GetType() == type)
                    max = Math.Max(max, oid.Get(o));
            lastOids[type.FullName] = max + 1;
            return max + 1;
        }

        private static IEnumerable<object> ReferencedEntities(object obj)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(flags | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string))
                        continue;
                    var value = f.GetValue(obj);
                    if (value != null && OidMember(value.GetType()) != null)
                        yield return value;
                }
            }
        }

        private static readonly Dictionary<Type, OidAccess> oidMembers = new Dictionary<Type, OidAccess>();

        private static OidAccess OidMember(Type type)
        {
            lock (oidMembers)
            {
                if (!oidMembers.TryGetValue(type, out var access))
                {
                    access = OidAccess.Find(type);
                    oidMembers[type] = access;
                }
                return access;
            }
        }

        private void Load()
        {
            if (!File.Exists(filePath))
                return;
            var text = File.ReadAllText(filePath);
            var loaded = JsonConvert.DeserializeObject<SqoJson.StoreFile>(text, SqoJson.Settings);
            if (loaded == null)
                return;
            if (loaded.Objects != null)
                objects.AddRange(loaded.Objects);
            if (loaded.LastOids != null)
                foreach (var pair in loaded.LastOids)
                    lastOids[pair.Key] = pair.Value;
        }

        private void Save()
        {
            var file = new SqoJson.StoreFile { LastOids = lastOids, Objects = objects };
            var text = JsonConvert.SerializeObject(file, SqoJson.Settings);
            var temp = filePath + ".tmp";
            File.WriteAllText(temp, text);
            File.Move(temp, filePath, true);
        }

        /// <summary>Reads and writes an entity's int OID, whether a property or a field.</summary>
        private sealed class OidAccess
        {
            private PropertyInfo property;
            private FieldInfo field;

            public static OidAccess Find(Type type)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                var p = type.GetProperty("OID", flags);
                if (p != null && p.PropertyType == typeof(int) && p.CanRead && p.CanWrite)
                    return new OidAccess { property = p };
                var f = type.GetField("OID", flags);
                if (f != null && f.FieldType == typeof(int))
                    return new OidAccess { field = f };
                return null;
            }

            public int Get(object o) => property != null ? (int)property.GetValue(o) : (int)field.GetValue(o);

            public void Set(object o, int value)
            {
                if (property != null)
                    property.SetValue(o, value);
                else
                    field.SetValue(o, value);
            }
        }
    }
}
