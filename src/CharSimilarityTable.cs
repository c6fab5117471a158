/*
 * Similarity scores for ordered character pairs, loaded from an XML resource embedded in an
 * assembly. CharSimilarityKey is the dictionary key and compares both characters in order, so (A,
 * B) and (B, A) are separate entries. Loading reads a CharSimilarityTable node, then a Dictionary
 * node whose child nodes carry Char1, Char2 and Value attributes, and Save writes that same shape
 * back. A missing pair, or a table with no dictionary, reads as 0.
 */
using Dalledor.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Recar2.Algorithms
{
    internal struct CharSimilarityKey : IEquatable<CharSimilarityKey>
    {
        public CharSimilarityKey(char char1, char char2)
        {
            Char1 = char1;
            Char2 = char2;
        }

        public char Char1 { get; }
        public char Char2 { get; }

        public static IEqualityComparer<CharSimilarityKey> EqualityComparer { get; } = new KeyComparer();
        public static bool operator ==(CharSimilarityKey left, CharSimilarityKey right) => left.Char1 == right.Char1 && left.Char2 == right.Char2;
        public static bool operator !=(CharSimilarityKey left, CharSimilarityKey right) => left.Char1 != right.Char1 || left.Char2 != right.Char2;

        /// <summary>
        /// Packs the two 16-bit chars into one int, Char1 in the high half and Char2 in the low
        /// half; for example ('A', 'B') gives 0x00410042. As a result, two distinct pairs never
        /// share a hash code.
        /// </summary>
        public override int GetHashCode() => ((Char1 << 16) | Char2);
        public override bool Equals(object obj) => (obj is CharSimilarityKey) && (this == (CharSimilarityKey)obj);
        public bool Equals(CharSimilarityKey other) => (this == other);
        public override string ToString() => $"({Char1}, {Char2})";

        private sealed class KeyComparer : IEqualityComparer<CharSimilarityKey>
        {
            public bool Equals(CharSimilarityKey x, CharSimilarityKey y) => (x == y);
            public int GetHashCode(CharSimilarityKey obj) => obj.GetHashCode();
        }
    }

    internal sealed class CharSimilarityTable : ICharSimilarityTable
    {
        public static CharSimilarityTable LoadFromAssemblyResource(Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                // A resource name that is not found yields null instead of an exception.
                if (stream == null) { return null; }

                return XmlDataFormat.DeserializeFrom(stream, reader =>
                {
                    var node = reader.TryGetChildStorage(StorageName);
                    if (node != null)
                    {
                        var table = new CharSimilarityTable();
                        table.Load(node);
                        return table;
                    }
                    // This is also null when the XML has no CharSimilarityTable node.
                    return null;
                });
            }
        }

        private const string StorageName = "CharSimilarityTable";
        private const string DictionaryStorageName = "Dictionary";
        private const string Key1AttrName = "Char1";
        private const string Key2AttrName = "Char2";
        private const string ValueAttrName = "Value";

        private Dictionary<CharSimilarityKey, double> Dictionary { get; set; }

        /// <summary>
        /// The lookup is order-sensitive: this[a, b] and this[b, a] hit different keys unless both
        /// are stored.
        /// </summary>
        public double this[char char1, char char2]
        {
            get
            {
                if (Dictionary != null && Dictionary.TryGetValue(new CharSimilarityKey(char1, char2), out var value))
                {
                    return value;
                }

                return 0;
            }
        }

        public void Save(IObjectStorageWriter writer)
        {
            if (Dictionary != null)
            {
                writer.WriteCollection(DictionaryStorageName, "Similarity", Dictionary, (w, kvp) =>
                {
                    w.WriteAttribute(Key1AttrName, kvp.Key.Char1);
                    w.WriteAttribute(Key2AttrName, kvp.Key.Char2);
                    w.WriteAttribute(ValueAttrName, kvp.Value);
                });
            }
        }

        public void Load(IObjectStorageReader reader)
        {
            var dictionaryNode = reader.TryGetChildStorage(DictionaryStorageName);
            if (dictionaryNode != null)
            {
                // ToDictionary throws on a repeated (Char1, Char2) pair, so the data must list
                // each ordered pair only once.
                Dictionary = dictionaryNode.GetChildStorages()
                    .ToDictionary(node => new CharSimilarityKey(
                        node.ReadAttribute<char>(Key1AttrName),
                        node.ReadAttribute<char>(Key2AttrName)),
                        node => node.ReadAttribute<double>(ValueAttrName)
                    );
            }
            else
            {
                // This drops any earlier contents, so after the load the indexer returns 0 for
                // every pair and Save writes nothing.
                Dictionary = null;
            }
        }
    }
}
