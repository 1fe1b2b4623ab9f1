/*
 * Compares firmware version strings by turning each into a four-part System.Version and comparing
 * those, so the sign of the result tells which string is newer. The normalizing step accepts loose
 * input and never throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace ApartmentsExtractor.Extraction
{
    internal class VersionUtils
    {
        public static int CompareFUPVersion(string a, string b)
        {
            Version va = NormalizeVersion(a);
            Version vb = NormalizeVersion(b);
            return va.CompareTo(vb);
        }

        private static Version NormalizeVersion(string v)
        {
            if (string.IsNullOrWhiteSpace(v))
                return new Version(0, 0, 0, 0);

            // Strip anything after '-' or '_' (e.g., "03.04.09-rc1")
            int idx = v.IndexOfAny(new[] { '-', '_' });
            // A separator at position 0 is not cut here, but the digit filter below then keeps
            // nothing and the result is 0.0.0.0.
            if (idx > 0) v = v.Substring(0, idx);

            // Keep only digits and dots
            v = new string(v.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            if (string.IsNullOrWhiteSpace(v))
                return new Version(0, 0, 0, 0);

            var parts = v.Split('.');
            var nums = new List<int>();
            foreach (var p in parts)
            {
                // Empty parts and numbers too large for int become 0, so "1..2" gives 1.0.2.0.
                nums.Add(int.TryParse(p, out var n) ? n : 0);
            }

            while (nums.Count < 4) nums.Add(0);
            if (nums.Count > 4) nums = nums.Take(4).ToList();

            return new Version(nums[0], nums[1], nums[2], nums[3]);
        }
    }
}
