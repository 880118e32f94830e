/*
 * Exception carrying the given text as its message; the parameterless form keeps the base default.
 */
using System;

namespace FenleRex.DordaTia.Utils
{
    public class CustomException : Exception
    {
        public CustomException()
                : base()
        {
        }

        public CustomException(string name)
            : base(String.Format("{0}", name))
        {
        }

    }
}
