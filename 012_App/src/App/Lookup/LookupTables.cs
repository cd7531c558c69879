/*
 * Declares six static string-to-integer dictionaries shared across the assembly; none gets an
 * initializer here, so each stays null until other code assigns it.
 */
using System;
using velnotec.SpeedTrace.TraceProcessing;
using System.Collections.Generic;

namespace App.Lookup
{
    class LookupTables
    {
        internal static Dictionary<System.String, System.Int32> CodeMapA;

        internal static Dictionary<System.String, System.Int32> CodeMapX;

        internal static Dictionary<System.String, System.Int32> CodeMapB;

        internal static Dictionary<System.String, System.Int32> CodeMapBAlt;

        internal static Dictionary<System.String, System.Int32> CodeMapC;

        internal static Dictionary<System.String, System.Int32> CodeMapCAlt;
    }
}
