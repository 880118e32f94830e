namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// CALCULATION_TYPE_IL codes of a benefit mapping: 2 is figured per thousand of the monthly
    /// amount, 3 as a percentage (of the contribution); see IllustrationRiderDataModel.
    /// </summary>
    public enum MappingCalculationType : int
    {
        PER_THOUSAND = 2,
        PERCENTAGE = 3
    }
}
