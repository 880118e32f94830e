/*
 * Holds fixed integer codes, one for each exception kind, that other code can compare or store in
 * place of the exception type itself; each code is read-only and the eight values run from 1 to 8.
 */
namespace FenleRex.DordaTia.Utils
{
    /// <summary>
    /// Integer codes identifying exception kinds; values 1-8 must stay distinct.
    /// </summary>
    public class CustomExceptionTypes
    {

        public static readonly int Exception = 1;
        public static readonly int OracleException = 2;
        public static readonly int FileNotFoundException = 3;
        public static readonly int CustomException = 4;
        public static readonly int CustomExceptionYesNo = 5;
        public static readonly int ZealRateLimitException = 6;
        public static readonly int ZealIPAccessException = 7;
        public static readonly int DirectoryNotFoundException = 8;


    }
}
