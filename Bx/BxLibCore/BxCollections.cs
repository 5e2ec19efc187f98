// The framework's collection types: plain subclasses of the .NET dictionaries, and the valid-values list of a field.
using System;
using System.Collections.Generic;

namespace BxLibCore
{
    public class BxDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public BxDictionary()
        {
        }

        public BxDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }
    }

    public class BxSortedDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>
    {
        public BxSortedDictionary()
        {
        }

        public BxSortedDictionary(IComparer<TKey> comparer) : base(comparer)
        {
        }

        public BxSortedDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
        {
        }

        public BxSortedDictionary(IDictionary<TKey, TValue> dictionary, IComparer<TKey> comparer) : base(dictionary, comparer)
        {
        }
    }

    /// <summary>The valid values (code, description) of a field, kept sorted by code.</summary>
    public class BxValidValues : SortedDictionary<string, string>
    {
        public BxValidValues()
        {
        }

        public BxValidValues(IComparer<string> comparer) : base(comparer)
        {
        }

        public void Add(int code, string description)
        {
            Add(code.ToString(System.Globalization.CultureInfo.InvariantCulture), description);
        }

        /// <summary>Orders numeric codes by their value (2 before 10), other codes as text after them.</summary>
        public class NumericComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                long a, b;
                bool na = long.TryParse(x, out a), nb = long.TryParse(y, out b);
                if (na && nb) return a.CompareTo(b);
                if (na != nb) return na ? -1 : 1;
                return string.CompareOrdinal(x, y);
            }
        }
    }
}
