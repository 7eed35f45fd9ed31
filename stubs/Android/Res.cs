// Stand-in for Android's resource table: reads the app's Resources/ XML (embedded in the app assembly by
// Resource.targets) and its generated Resource class, so ids, strings, colours, arrays, layouts, menus and
// drawables can be found by id or by name. Framework resources (Android.Resource.*) are listed here too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace StandIn
{
    internal static class Res
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static Assembly App;
        static readonly Dictionary<int, (string kind, string name)> byId = new();
        static readonly Dictionary<(string kind, string name), int> byName = new();
        static readonly Dictionary<string, XElement> values = new();   // "string/name" -> element
        static readonly Dictionary<string, XDocument> files = new();   // "layout/name" -> document
        public static XDocument Manifest;

        public static void Load(Assembly app)
        {
            if (App == app) return;
            App = app;
            foreach (var type in new[] { app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedTypes().Length > 0), typeof(Android.Resource) })
                foreach (var nested in type?.GetNestedTypes() ?? Type.EmptyTypes)
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral || f.IsInitOnly))
                    {
                        int id = (int)field.GetValue(null);
                        var key = (nested.Name, field.Name);
                        byId[id] = key;
                        byName[key] = id;
                    }
            foreach (var resName in app.GetManifestResourceNames())
            {
                using var stream = app.GetManifestResourceStream(resName);
                var doc = XDocument.Load(stream);
                if (resName == "AndroidManifest.xml") { Manifest = doc; continue; }
                var parts = resName.Split('/');           // res/<folder>/<file>.xml
                if (parts.Length != 3) continue;
                // Qualifiers after the first dash are dropped, so entries from values-fr land in
                // the same table as those from values, and whichever file is read later wins a
                // shared name; Android instead picks by the device's locale and configuration.
                var folder = parts[1].Split('-')[0];
                if (folder == "values")
                {
                    foreach (var e in doc.Root.Elements())
                        values[Kind(e) + "/" + (string)e.Attribute("name")] = e;
                }
                else if (parts[1] == folder || !files.ContainsKey(folder + "/" + Path.GetFileNameWithoutExtension(parts[2])))
                    files[folder + "/" + Path.GetFileNameWithoutExtension(parts[2])] = doc;
            }
        }

        static string Kind(XElement e) => e.Name.LocalName switch
        {
            "item" => (string)e.Attribute("type") ?? "item",
            "string-array" or "integer-array" => "array",
            "dimen" => "dimen",
            var other => other
        };

        public static string Name(int id) => byId.TryGetValue(id, out var key) ? key.name : null;
        public static string KindOf(int id) => byId.TryGetValue(id, out var key) ? key.kind : null;

        public static int Id(string kind, string name) => byName.TryGetValue((kind, name), out var id) ? id : 0;

        /// <summary>The id of "@+id/name", "@id/name" or "@android:id/name".</summary>
        public static int IdOf(string reference)
        {
            if (string.IsNullOrEmpty(reference)) return -1;
            var name = reference.Substring(reference.IndexOf('/') + 1);
            return Id("Id", reference.StartsWith("@android:") ? Capital(name) : name);
        }

        static string Capital(string name) => string.Concat(name.Split('_').Select(p => p.Length == 0 ? p : char.ToUpper(p[0]) + p[1..]));

        public static XDocument File(int id)
        {
            if (!byId.TryGetValue(id, out var key)) return null;
            var folder = key.kind switch { "Layout" => "layout", "Menu" => "menu", "Drawable" => "drawable", "Mipmap" => "mipmap", "Animation" => "anim", _ => key.kind.ToLower() };
            return files.TryGetValue(folder + "/" + key.name, out var doc) ? doc : null;
        }

        public static XDocument File(string folder, string name) => files.TryGetValue(folder + "/" + name, out var doc) ? doc : null;

        static XElement Value(int id, string kind)
        {
            var name = Name(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            return values.TryGetValue(kind + "/" + name, out var e) ? e : throw new Android.Content.Res.Resources.NotFoundException(kind + "/" + name);
        }

        static string Unescape(string text) => text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        public static string String(int id) => Unescape(Resolve(Value(id, "string").Value));

        public static string[] Array(int id) => Value(id, "array").Elements("item").Select(e => Unescape(Resolve(e.Value))).ToArray();

        public static int Color(int id) => ParseColor(Resolve(Value(id, "color").Value));

        public static int ParseColor(string text)
        {
            text = text.Trim().TrimStart('#');
            if (text.Length == 3 || text.Length == 4) text = string.Concat(text.Select(c => new string(c, 2)));
            if (text.Length == 6) text = "ff" + text;
            return unchecked((int)Convert.ToUInt32(text, 16));
        }

        /// <summary>Turns "@string/x", "@color/x" and "@android:string/x" into their values; plain text stays.</summary>
        public static string Resolve(string value)
        {
            if (value == null || !value.StartsWith("@") || value.StartsWith("@+")) return value;
            var slash = value.IndexOf('/');
            if (slash < 0) return value;
            var kind = value.Substring(1, slash - 1).Replace("android:", "");
            var name = value[(slash + 1)..];
            if (values.TryGetValue(kind + "/" + name, out var e)) return Resolve(e.Value);
            return value;
        }

        /// <summary>The resource id an attribute value such as "@drawable/x" or "@layout/x" names.</summary>
        public static int Ref(string value)
        {
            if (value == null || !value.StartsWith("@")) return 0;
            var slash = value.IndexOf('/');
            var kind = value.Substring(1, slash - 1).Replace("+", "");
            var cls = kind switch { "drawable" => "Drawable", "mipmap" => "Mipmap", "layout" => "Layout", "menu" => "Menu", "color" => "Color", "string" => "String", "array" => "Array", "id" => "Id", "style" => "Style", "anim" => "Animation", _ => kind };
            return Id(cls, value[(slash + 1)..]);
        }
    }
}
