using System;

namespace FenleRex.DordaTia.Utils
{
    /// <summary>
    /// The REST handler returns this type to the caller as a "warning" with status 400.
    /// </summary>
    public class JaldaTec : Exception
    {
        public JaldaTec()
                : base()
        {
        }

        public JaldaTec(string name)
            : base(String.Format("{0}", name))
        {
        }

    }
}
