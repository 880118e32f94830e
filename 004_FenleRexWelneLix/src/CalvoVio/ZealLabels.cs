/*
 * Looks up display labels by key in a static dictionary that callers must assign first, and
 * returns a fixed fallback text instead of throwing.
 */
namespace FenleRex.WelneLix.CalvoVio
{
    using System;
    using System.Collections.Generic;

    public class ZealLabels
    {
        #region Properties

        public static Dictionary<string, string> LabelsCollection
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        public static string GetString(string key)
        {
            try
            {
                return LabelsCollection[key];
            }
            catch (Exception)
            {
                return "Label not Found";
            }
        }

        #endregion Methods
    }
}
