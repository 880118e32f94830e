namespace FenleRex.WelneLix.Reports.DraftCreditLetter_GH {
    public partial class DraftCreditLetter_GHparams {
    }
}
