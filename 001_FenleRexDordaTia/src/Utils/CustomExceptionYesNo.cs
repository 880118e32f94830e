/*
 * Exception type whose string constructor uses the given text as its message.
 */
using System;

namespace FenleRex.DordaTia.Utils
{
    public class CustomExceptionYesNo : Exception
    {
        public CustomExceptionYesNo() { }
        public CustomExceptionYesNo(string name)
            : base(String.Format("{0}", name))
        {

        }
    }

}
