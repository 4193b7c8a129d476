// Stand-in for Microsoft.AppCenter.Analytics: an event is printed instead of sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"[Analytics] {name}: {string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}"))}");
        }
    }
}
