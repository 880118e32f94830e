namespace FenleRex.WelneLix.CalvoVio
{
    /// <summary>
    /// Reserve-word names read through CacheManager.GetReserveWord; each value is the name the rest of
    /// the code passes as a literal.
    /// </summary>
    public static class BusinessParam
    {
        public const string GENERAL_PARAMETER_APP_ID = "GENERAL_PARAMETER_APP_ID";
    }
}
