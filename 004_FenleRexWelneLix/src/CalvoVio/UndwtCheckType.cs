namespace FenleRex.WelneLix.CalvoVio
{
    /// <summary>
    /// CHECK_TYPE codes of GLAS_SUB_PROD_UNDWT_CHECKS_T: 1 is the annual premium to annual
    /// income check ('AP-AI'), 2 the BMI check.
    /// </summary>
    public enum UndwtCheckType : int
    {
        AnnualPremium_AnnualIncome = 1,
        BMI = 2
    }
}
