/*
 * Exception type whose string constructor uses the given text as its message, unchanged.
 */
using System;

namespace FenleRex.DordaTia.Utils
{
    public class ZealIPAccessException : Exception
    {
        public ZealIPAccessException() { }
        public ZealIPAccessException(string name)
            : base(String.Format("{0}", name))
        {

        }
    }

}
