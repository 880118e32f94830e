namespace FenleRex.WelneLix.Models.CyveNo
{
    /// <summary>
    /// One insured item of a point-of-sale policy (GI_GU_IH_ITEM_HEADER) with its voyage
    /// details (GI_GU_IH_ITEM_DETAIL).
    /// </summary>
    public class ItemHeaderModel
    {
        public int ItemNo { get; set; }
        public string ItemDesc { get; set; }
        public double SumInsured { get; set; }
        public double BasicPremium { get; set; }
        public double GrossPremium { get; set; }
        public ItemDetailModel ItemDetails { get; set; }
    }

    /// <summary>
    /// Voyage details of an item: vessel, voyage dates, bill of lading and transport mode.
    /// </summary>
    public class ItemDetailModel
    {
        public string VesselCode { get; set; }
        public string VoyagFrom { get; set; }
        public string VoyagTo { get; set; }
        public string BillOfLadingNo { get; set; }
        public string TransportMode { get; set; }
    }
}
