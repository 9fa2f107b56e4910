// Stand-in for the game server (not the real one): reads the game rules it needs from the content
// tables the client loads too (Assets/Resources/Load_Resource_<Table>.xml). Element and attribute
// names are matched without case or underscores; lists are comma-separated attribute values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public class Row
    {
        private readonly XElement element;

        public Row(XElement element)
        {
            this.element = element;
        }

        public int Id
        {
            get { return Int("ID"); }
        }

        public string Str(string name, string def = "")
        {
            string key = Content.Norm(name);
            foreach (XAttribute a in element.Attributes())
            {
                if (Content.Norm(a.Name.LocalName) == key) return a.Value;
            }
            return def;
        }

        public int Int(string name, int def = 0)
        {
            int v;
            return int.TryParse(Str(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        public float Float(string name, float def = 0f)
        {
            float v;
            return float.TryParse(Str(name), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        public List<string> Strs(string name)
        {
            return Str(name).Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }

        public List<int> Ints(string name)
        {
            List<int> list = new List<int>();
            foreach (string s in Strs(name))
            {
                int v;
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) list.Add(v);
            }
            return list;
        }

        public IEnumerable<Row> Children(string name)
        {
            string key = Content.Norm(name);
            return element.Descendants().Where(e => Content.Norm(e.Name.LocalName) == key).Select(e => new Row(e));
        }
    }

    public class Content
    {
        private readonly string folder;
        private readonly Dictionary<string, XDocument> tables = new Dictionary<string, XDocument>();

        public Content(string folder)
        {
            this.folder = folder;
        }

        /// <summary>The folder the tables (and the content host's files) come from.</summary>
        public string Folder
        {
            get { return folder; }
        }

        internal static string Norm(string name)
        {
            return name.Replace("_", "").ToUpperInvariant();
        }

        /// <summary>All rows of one kind in table Resource_<table> (none when the table is missing).</summary>
        public IEnumerable<Row> Rows(string table, string element)
        {
            XDocument doc;
            if (!tables.TryGetValue(table, out doc))
            {
                string path = Path.Combine(folder, "Load_Resource_" + table + ".xml");
                doc = File.Exists(path) ? XDocument.Load(path) : null;
                tables[table] = doc;
            }
            if (doc == null) return Enumerable.Empty<Row>();
            string key = Norm(element);
            return doc.Descendants().Where(e => Norm(e.Name.LocalName) == key).Select(e => new Row(e)).ToList();
        }

        /// <summary>Drops a table read before (all of them for an empty name), so it is read again.</summary>
        public void Reload(string table)
        {
            if (table == "") tables.Clear();
            else tables.Remove(table.Replace("Load_", "").Replace("Resource_", "").Replace(".xml", ""));
        }

        public Row Find(string table, string element, int id)
        {
            return Rows(table, element).FirstOrDefault(r => r.Id == id);
        }

        public Row Item(int itemId)
        {
            return Find("Item", "ITEM", itemId);
        }

        public string ItemType(int itemId)
        {
            Row r = Item(itemId);
            return r == null ? "" : r.Str("TYPE");
        }

        /// <summary>How many of an item one inventory slot holds.</summary>
        public int MaxStack(int itemId)
        {
            Row r = Item(itemId);
            return r == null ? 1 : Math.Max(1, r.Int("MAX_SLOT", 1));
        }
    }
}
