/*
 * Holds one row of an underwriting authority matrix: a user, an authority type, limits, a score
 * range, and a loading type with four flag shortcuts. UpdateMode marks whether the row is being
 * edited.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class UnderwritingAuthorityMatrixDataModel
    {


        public int OrgId { get; set; }

        public int AppId { get; set; }
        public int SerialNo { get; set; }
        

        public string EffectiveStartDate { get; set; }
        public string EffectiveEndDate { get; set; }
        public string Active { get;  set; }

        public string Username { get; set; }
        public string AuthorityType { get; set; }
        public string LoadingType { get; set; }
        public double AuthorityLimit { get; set; }
        public double TSAR { get; set; }
        public double SCORE_FROM { get; set; }
        public double SCORE_TO { get; set; }
        /// <summary>
        /// Each flag compares LoadingType exactly, with "OC", "RT", "CTRY" or "AL". At most one can
        /// be true, and any other value, including null, leaves all four false.
        /// </summary>
        public bool IsOccupationalClass => LoadingType == "OC";
        public bool IsRatingClass => LoadingType == "RT";
        public bool IsCountryWiseLoading => LoadingType == "CTRY";
        public bool IsAdditionalLoading => LoadingType == "AL";





        public bool UpdateMode { get; set; }





    }
}
