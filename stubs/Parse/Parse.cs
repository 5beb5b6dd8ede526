// Stand-in for the Parse SDK and the game's Parse backend (a server, not rebuilt): records live in
// memory and, when the PARSE_FILE setting names a JSON file, in that file, so a run can start from
// given records and a test can read what was saved. As from a server, each query answers with a
// fresh object, and tasks run on pool threads, as do continuations given no other scheduler.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseException : Exception
    {
        public ParseException(string message) : base(message) { }
    }

    public class ParseObject
    {
        internal readonly string className;
        internal string objectId;
        internal readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public ParseObject(string className) { this.className = className; }

        public object this[string key]
        {
            get { return data[key]; }
            set { data[key] = value; }
        }

        public ICollection<string> Keys { get { return data.Keys; } }

        /// <summary>
        /// Values are converted with Convert.ChangeType in the invariant culture, so a stored "5"
        /// reads back as the int 5 here; the real Parse SDK casts stored values and would throw
        /// InvalidCastException for a string read as an int.
        /// </summary>
        public T Get<T>(string key) { return (T)Convert.ChangeType(data[key], typeof(T), CultureInfo.InvariantCulture); }

        public Task SaveAsync()
        {
            Interlocked.Increment(ref ParseStore.saving);
            return Task.Run(() => { try { ParseStore.Save(this); } finally { Interlocked.Decrement(ref ParseStore.saving); } });
        }

        public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className, new Dictionary<string, object>()); }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly Dictionary<string, object> equals;

        internal ParseQuery(string className, Dictionary<string, object> equals)
        {
            this.className = className;
            this.equals = equals;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            Dictionary<string, object> more = new Dictionary<string, object>(equals);
            more[key] = value;
            return new ParseQuery<T>(className, more);
        }

        /// <summary>The first matching record; the task faults when nothing matches.</summary>
        public Task<T> FirstAsync() { return Task.Run(() => (T)ParseStore.First(className, equals)); }
    }

    internal static class ParseStore
    {
        static readonly List<Dictionary<string, object>> records = new List<Dictionary<string, object>>();
        static string file;
        internal static int saving;

        /// <summary>A new start reads the store once the saves still under way have landed in the old one.</summary>
        internal static void Load(string path)
        {
            SpinWait.SpinUntil(() => Volatile.Read(ref saving) == 0);
            lock (records)
            {
                file = string.IsNullOrEmpty(path) ? null : path;
                records.Clear();
                if (file == null || !File.Exists(file)) return;
                foreach (JsonElement r in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray())
                    records.Add(r.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value)));
            }
        }

        static object Value(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Number) return e.TryGetInt32(out int i) ? (object)i : e.GetDouble();
            if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) return e.GetBoolean();
            return e.ValueKind == JsonValueKind.Null ? null : e.ToString();
        }

        static string Text(object o) { return Convert.ToString(o, CultureInfo.InvariantCulture); }

        internal static ParseObject First(string className, Dictionary<string, object> equals)
        {
            lock (records)
            {
                foreach (Dictionary<string, object> r in records)
                {
                    // Each condition compares values by their invariant text, so the number 1
                    // matches the string "1"; a real Parse server compares by type and would not
                    // match them.
                    if (Text(r["className"]) != className || equals.Any(c => !r.ContainsKey(c.Key) || Text(r[c.Key]) != Text(c.Value))) continue;
                    ParseObject o = new ParseObject(className);
                    o.objectId = Text(r["objectId"]);
                    foreach (KeyValuePair<string, object> field in r)
                        if (field.Key != "className" && field.Key != "objectId") o.data[field.Key] = field.Value;
                    return o;
                }
            }
            throw new ParseException("no " + className + " object matches the query");
        }

        internal static void Save(ParseObject o)
        {
            lock (records)
            {
                Dictionary<string, object> record = o.objectId == null ? null : records.FirstOrDefault(r => Text(r["objectId"]) == o.objectId);
                if (record == null)
                {
                    o.objectId = Guid.NewGuid().ToString("N").Substring(0, 10);
                    record = new Dictionary<string, object> { { "className", o.className }, { "objectId", o.objectId } };
                    records.Add(record);
                }
                foreach (KeyValuePair<string, object> field in o.data) record[field.Key] = field.Value;
                if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }
}
