/*
 * True when self contains any of the given strings; an empty list gives false.
 */
using System.Linq;

public static class StringExtensions {
    public static bool IncludeAny(this string self, params string[] list) {
        return list.Any(x => self.Contains(x));
    }
}
