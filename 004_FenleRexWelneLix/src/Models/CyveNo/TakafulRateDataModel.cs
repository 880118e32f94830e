using System.Collections.Generic;

namespace FenleRex.WelneLix.Services.CyveNo
{
    /// <summary>A rate row of TK_B_CLASS_PROD_RATE_T: its fixed columns and the further columns posted as name/value pairs.</summary>
    public class TakafulRateDataModel
    {
        public int SERIAL_NO { get; set; }
        public string COMPANY_CODE { get; set; }
        public string PRODUCT_CODE { get; set; }
        public string B_CLASS_CODE { get; set; }
        public double RATE_ACTUAL { get; set; }
        public double RATE_DISCOUNTED { get; set; }
        public List<TakafulRateFieldDataModel> Fields { get; set; }
    }

    /// <summary>One further column of a rate row.</summary>
    public class TakafulRateFieldDataModel
    {
        public string FIELD_NAME { get; set; }
        public string FIELD_VALUE { get; set; }
    }
}
