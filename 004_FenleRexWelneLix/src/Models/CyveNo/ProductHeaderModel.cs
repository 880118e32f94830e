namespace FenleRex.WelneLix.Models.CyveNo
{
    /// <summary>
    /// The product of a point-of-sale policy (GI_GU_PR_PRODUCT) and its detail lines
    /// (GI_GU_PR_PRODUCTDTL).
    /// </summary>
    public class ProductHeaderModel
    {
        public string ProductCode { get; set; }
        public ProductDetailModel[] ProductDetails { get; set; }
    }

    /// <summary>
    /// One product detail line: type, serial number, tariff and its rate or flat amount.
    /// </summary>
    public class ProductDetailModel
    {
        public string ProductType { get; set; }
        public int SNo { get; set; }
        public string TariffCode { get; set; }
        public double Rate { get; set; }
        public double FlatAmount { get; set; }
    }
}
