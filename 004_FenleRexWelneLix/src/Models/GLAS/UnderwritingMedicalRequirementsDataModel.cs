/*
 * One medical underwriting requirement for an item. It can hold either a CyveNo or an ILAS
 * document header, along with process ids, status, provider and dates. It also carries a
 * sum-assured band and an age band, with matching flags that test the item's values against each
 * band.
 */
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class UnderwritingMedicalRequirementsDataModel
    {
        public DocumentHeaderModel Header { get; set; }

        /// <summary>
        /// Starts as "N" unless a caller sets it.
        /// </summary>
        public string IS_LAST_UPDATE_BY_AGENT { get; set; } = "N";

        public DocumentHeaderModelILAS HeaderILAS { get; set; }

        public int ProcessId { get; set; }

        public int ProcessTypeId { get; set; }

        public string ItemNo { get; set; }

        public string Remarks { get; set; }

        public string Status { get; set; }

        public string Code { get; set; }

        public string DetailCode { get; set; }

        public string FilePath { get; set; }

        public int ServiceProvider { get; set; }

        public string RequirementType { get; set; }

        public string RequirementNotes { get; set; }

        public double SumAssuredFrom { get; set; }

        public double SumAssuredTo { get; set; }

        public double SumAssured { get; set; }

        public int AgeFrom { get; set; }

        public int AgeTo { get; set; }

        public int Age { get; set; }

        /// <summary>
        /// Both bounds are inclusive. With From 100000 and To 500000, a SumAssured of 500000
        /// matches but 500001 does not. If From is greater than To, it never matches. All three
        /// values default to 0, so an unset record matches.
        /// </summary>
        public bool SumAssuredMatched { get { return SumAssured >= SumAssuredFrom && SumAssured <= SumAssuredTo; } }

        /// <summary>
        /// Uses the same inclusive test on ages. For example, with AgeFrom 18 and AgeTo 60, an Age
        /// of 60 matches and 61 does not.
        /// </summary>
        public bool AgeMatched { get { return Age >= AgeFrom && Age <= AgeTo; } }

        public bool is_update { get; set; }

        public string TEST_DATE { get; set; }

        public string RECIEVED_DATE { get; set; }

        public string COMPLETE_DATE { get; set; }

        public string REQUIREMENT_NUMBER { get; set; }

        public string SERIAL_NO { get; set; }

        public string ProcessIdRef { get; set; }

    }
}
