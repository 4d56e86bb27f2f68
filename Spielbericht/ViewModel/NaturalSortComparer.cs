using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Spielbericht.ViewModel
{
    /// <summary>
    /// Orders strings so that digit runs compare as numbers, e.g. "Kader 2" before "Kader 10".
    /// Split results are cached per input string.
    /// </summary>
    public class NaturalSortComparer<T> : IComparer<string>, IDisposable
    {
        private bool isAscending;
        private Dictionary<string, string[]> table = new Dictionary<string, string[]>();

        public NaturalSortComparer(bool inAscendingOrder = true)
        {
            this.isAscending = inAscendingOrder;
        }

        #region IComparer<string> Members

        int IComparer<string>.Compare(string x, string y)
        {
            // Equal references or equal text, including two nulls, return 0 without splitting.
            if (x == y)
                return 0;

            string[] x1, y1;
            if (!table.TryGetValue(x, out x1))
            {
                // The capture group keeps the digit runs as elements, and spaces are removed
                // first. "A10b" gives ["A","10","b"], and "10A" gives ["","10","A"].
                x1 = Regex.Split(x.Replace(" ", ""), "([0-9]+)");
                table.Add(x, x1);
            }
            if (!table.TryGetValue(y, out y1))
            {
                y1 = Regex.Split(y.Replace(" ", ""), "([0-9]+)");
                table.Add(y, y1);
            }

            int returnVal;

            // The first part that compares unequal decides the order. Two parts compare as numbers
            // only when both parse as int, so "01" and "1" are equal and later parts decide.
            for (int i = 0; i < x1.Length && i < y1.Length; i++)
            {
                if (x1[i] != y1[i])
                {
                    returnVal = PartCompare(x1[i], y1[i]);
                    if (returnVal != 0)
                        return isAscending ? returnVal : -returnVal;
                }
            }
            // When all shared parts are equal, the string with fewer parts sorts first in
            // ascending order, so "Kader" comes before "Kader 2".
            if (y1.Length > x1.Length)
            {
                returnVal = -1;
            }
            else if (x1.Length > y1.Length)
            {
                returnVal = 1;
            }
            else
            {
                returnVal = 0;
            }
            return isAscending ? returnVal : -returnVal;

        }

        private static int PartCompare(string left, string right)
        {
            int x, y;
            // Digit runs beyond the int range fail to parse and fall back to plain string
            // comparison.
            if (!int.TryParse(left, out x))
                return left.CompareTo(right);

            if (!int.TryParse(right, out y))
                return left.CompareTo(right);

            return x.CompareTo(y);
        }
    #endregion
        public void Dispose()
        {
            table.Clear();
            table = null;
        }
    }
}
