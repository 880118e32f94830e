/*
 * Request DTOs whose properties Json.NET maps to short JSON keys through JsonProperty attributes.
 * BaseDTO supplies the shared keys "o", "a", "b", "s", "e" and "e2", and most derived classes add
 * their own fields under positional keys "p1", "p2" and so on, so the two sets never collide.
 * Values are matched by key name, not by declaration order. A missing key leaves an int at 0 and a
 * string at null.
 */
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Models.DTO
{
    public class AdviceHeaderDTO : BaseDTO
    {
        [JsonProperty("p1")] public string AdviceType { get; set; }
        [JsonProperty("p2")] public string FiscalYear { get; set; }
        [JsonProperty("p3")] public string AdviceNo { get; set; }
        [JsonProperty("p4")] public string VoucherRefNo { get; set; }
        [JsonProperty("p5")] public string Dimension { get; set; }
    }

    public class AgentDTO : BaseDTO
    {
        [JsonProperty("p1")] public int AgentId { get; set; }
        [JsonProperty("p2")] public int ChannelId { get; set; }
        [JsonProperty("p3")] public int ModelId { get; set; }
        [JsonProperty("p4")] public int DesignationLevel { get; set; }
        [JsonProperty("p5")] public int PartnerId { get; set; }
        [JsonProperty("p6")] public string UserName { get; set; }
    }

    /// <summary>
    /// Common fields inherited by every DTO here except CommonParamsOrgDTO and DocHeaderDTO. The
    /// single-letter keys sit alongside the "pN" keys of the derived class in one JSON object.
    /// </summary>
    public class BaseDTO
    {
        [JsonProperty("o")] public int OrgId { get; set; }
        [JsonProperty("a")] public int AppId { get; set; }
        [JsonProperty("b")] public int BranchId { get; set; }
        [JsonProperty("s")] public string SetupName { get; set; }
        [JsonProperty("e")] public string ExtraAttribute { get; set; }
        [JsonProperty("e2")] public string ExtraAttribute2 { get; set; }
    }

    public class BulkPMDPostingDTO : BaseDTO
    {
        [JsonProperty("p1")] public string FromDate { get; set; }
        [JsonProperty("p2")] public string ToDate { get; set; }
        [JsonProperty("p3")] public string ProcessDate { get; set; }
        [JsonProperty("p4")] public int ProcessId { get; set; }
        /// <summary>
        /// This property has no JsonProperty attribute, so Json.NET reads and writes it under its
        /// own property name, "DocReferenceKey".
        /// </summary>
        public string DocReferenceKey { get; set; }
    }

    public class ClientDTO : BaseDTO
    {
        [JsonProperty("p1")] public int ClientCode { get; set; }
        [JsonProperty("p2")] public int AgentID { get; set; }
    }

    public class COASetupDTO : BaseDTO
    {
        [JsonProperty("p1")] public int COACode { get; set; }
        [JsonProperty("p2")] public int COALevel { get; set; }
    }

    /// <summary>
    /// This class has no attributes and does not derive from BaseDTO. Its property names are the
    /// JSON keys themselves, and every value arrives as a string, for example "o":"1" rather than
    /// "o":1.
    /// </summary>
    public class CommonParamsOrgDTO
    {
        public string o { get; set; }
        public string a { get; set; }
        public string b { get; set; }
        public string p1 { get; set; }
        public string p2 { get; set; }
        public string p3 { get; set; }
        public string p4 { get; set; }
        public string p5 { get; set; }
        public string p6 { get; set; }
        public string p7 { get; set; }
        public string p8 { get; set; }
        public string p9 { get; set; }
    }

    /// <summary>
    /// This class stands alone rather than deriving from BaseDTO, so OrgId travels as "p1" here
    /// instead of "o". The keys are not in declaration order: SubProductCode is "p12", and "p9" to
    /// "p11" are assigned out of sequence. Any client must use exactly these key-to-property pairs.
    /// </summary>
    public class DocHeaderDTO
    {
        [JsonProperty("p1")] public int OrgId { get; set; }
        [JsonProperty("p2")] public int BranchId { get; set; }
        [JsonProperty("p3")] public string MainProductCode { get; set; }
        [JsonProperty("p12")] public string SubProductCode { get; set; }
        [JsonProperty("p4")] public string InsuType { get; set; }
        [JsonProperty("p5")] public string DocType { get; set; }
        [JsonProperty("p6")] public string DocNo { get; set; }
        [JsonProperty("p7")] public string RecordType { get; set; }
        [JsonProperty("p8")] public string Year { get; set; }
        [JsonProperty("p11")] public string IssueCount { get; set; }
        [JsonProperty("p10")] public string ApplicationId { get; set; }
        [JsonProperty("p9")] public string EndorsementNo { get; set; }
        [JsonProperty("p13")] public string PlanCode { get; set; }
        [JsonProperty("p14")] public string GHBenefitCode { get; set; }
    }

    public class IssuedPoliciesSearchDTO : BaseDTO
    {
        [JsonProperty("p1")] public string AsONDate { get; set; }
        [JsonProperty("p2")] public string PaymentMode { get; set; }
        [JsonProperty("p3")] public string CNIC { get; set; }
        [JsonProperty("p4")] public string DocNo { get; set; }
        [JsonProperty("p5")] public string CommunicationChannel { get; set; }
        [JsonProperty("p6")] public string Status { get; set; }
    }

    public class KnockOffDTO : BaseDTO
    {
        [JsonProperty("p1")] public int KnockOffId { get; set; }
    }

    public class ProductDTO : BaseDTO
    {
        [JsonProperty("p1")] public int MainProductCode { get; set; }
        [JsonProperty("p2")] public int SubProductCode { get; set; }
        [JsonProperty("p3")] public int HDCode { get; set; }
        [JsonProperty("p4")] public int BenefitCode { get; set; }
    }

    /// <summary>
    /// The numbering starts at "p2"; no property here is mapped to "p1".
    /// </summary>
    public class ProvisionalReceiptILHeaderDTO : BaseDTO
    {
        [JsonProperty("p2")] public string RECEIPT_NO { get; set; }
        [JsonProperty("p3")] public string PR_MONTH { get; set; }
        [JsonProperty("p4")] public string PR_YEAR { get; set; }
        [JsonProperty("p5")] public string ClientType { get; set; }
    }

    public class RenewalInquiryDTO : BaseDTO
    {
        [JsonProperty("p1")] public int ChannelId { get; set; }
        [JsonProperty("p2")] public int SubProductCode { get; set; }
        [JsonProperty("p3")] public int PartnerId { get; set; }
        [JsonProperty("p4")] public string AsAtDate { get; set; }
        [JsonProperty("p5")] public string CommunicationChannel { get; set; }
        /// <summary>
        /// The explicit null initializers equal the default for a string, so an absent "p6" or "p7"
        /// still yields null.
        /// </summary>
        [JsonProperty("p6")] public string DocumentNo { get; set; } = null;
        [JsonProperty("p7")] public string DStatus { get; set; } = null;
    }
}
