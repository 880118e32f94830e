namespace FenleRex.BelvaVia.Utils
{
    /// <summary>
    /// The Y/N values of the status and tag columns (POLICY_TAG, DEFAULT_TAG and the like).
    /// </summary>
    public static class StatusFlagTypes
    {
        public const string Yes = "Y";
        public const string No = "N";
    }
}
