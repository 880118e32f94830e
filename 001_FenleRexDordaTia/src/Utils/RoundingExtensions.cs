/*
 * Rounds doubles and decimals to the given digits with midpoints away from zero, so 2.5 gives 3,
 * not 2.
 */
using System;


namespace FenleRex.DordaTia.Utils
{
    public static class RoundingExtensions
    {
        public static double Round(this double value, int digits = 0)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static decimal Round(this decimal value, int digits = 0)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
