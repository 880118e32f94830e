namespace FenleRex.WelneLix.Models.GLAS
{
    /// <summary>
    /// Kinds of calculation run named by RunCalculationDataModel.ProcessType (by member name).
    /// GHBC runs are not forwarded to the integration service's item calculation.
    /// </summary>
    public enum CalculationProcessType
    {
        GHBC
    }
}
