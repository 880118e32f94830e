using System;

namespace FenleRex.DordaTia.Utils
{
    /// <summary>
    /// Exception type that carries only the given message text.
    /// </summary>
    public class JaldaTecYesNo : Exception
    {
        public JaldaTecYesNo() { }
        public JaldaTecYesNo(string name)
            : base(String.Format("{0}", name))
        {

        }
    }

}
