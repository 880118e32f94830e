using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Models
{
    /// <summary>
    /// The positional parameter bag the screens post to the API: o is the org, a the application
    /// and b the branch, and p1 to p27 mean what each endpoint reads them as. All arrive as text;
    /// callers convert them (Convert.ToInt32, ToInt32()) where they need numbers.
    /// </summary>
    public class CommonParamsDataModelForPost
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
        public string p10 { get; set; }
        public string p11 { get; set; }
        public string p12 { get; set; }
        public string p13 { get; set; }
        public string p14 { get; set; }
        public string p15 { get; set; }
        public string p16 { get; set; }
        public string p17 { get; set; }
        public string p18 { get; set; }
        public string p19 { get; set; }
        public string p20 { get; set; }
        public string p21 { get; set; }
        public string p22 { get; set; }
        public string p23 { get; set; }
        public string p24 { get; set; }
        public string p25 { get; set; }
        public string p26 { get; set; }
        public string p27 { get; set; }

        /// <summary>
        /// Multi-select lists of the production commission screen; null when nothing was sent.
        /// </summary>
        public string[] StringRecord { get; set; }
        public string[] ChannelRecords { get; set; }
        public string[] ModelRecords { get; set; }
        public string[] ProductRecords { get; set; }

        /// <summary>
        /// Voucher header and detail posted by the voucher entry screen.
        /// </summary>
        public GLApp.VoucherHeaderModel vh { get; set; }
        public GLApp.VoucherDetailModel vd { get; set; }

        /// <summary>
        /// Loadings and riders posted by underwriting entry.
        /// </summary>
        public IllustrationLoadingDataModel[] Loadings { get; set; }
        public IllustrationRiderDataModel[] Riders { get; set; }

        public CodeUnitTestingInputModel test_input { get; set; }
    }
}
