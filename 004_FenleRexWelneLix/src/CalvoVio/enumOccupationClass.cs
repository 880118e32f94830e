namespace FenleRex.WelneLix.CalvoVio
{
    /// <summary>
    /// EMPLOYMENT_CLASS_ID codes of EMPLOYMENT_CLASS_T that the code tests for.
    /// </summary>
    public enum enumOccupationClass : int
    {
        NonFinance = 2
    }
}
