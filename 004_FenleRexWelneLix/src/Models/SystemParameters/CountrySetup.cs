/*
 * Data classes for the country, state and city setup screens, each a flat row whose property names
 * match its table's columns. States and cities point to their parent rows through COUNTRY_CODE and
 * STATE_CODE.
 */
namespace FenleRex.WelneLix.Models.SystemParameters
{
    /// <summary>A row of COUNTRY as the country setup screen posts it.</summary>
    public class CountrySetup
    {
        public string COUNTRY_CODE { get; set; }
        public string COUNTRY_DESC { get; set; }
        public string SEC_ACTIVE_FLAG { get; set; }
        public string COUNTRY_PREFIX { get; set; }
        public string CIK_LABEL { get; set; }
        public string STRUCTURE_CODE { get; set; }
        /// <summary>
        /// The only numeric field; a missing value binds as 0.
        /// </summary>
        public int COUNTRY_ORDER { get; set; }
        public string PF_TABS_ALLOW { get; set; }
        public string DEFAULT_CURRENCY { get; set; }
        public string Region { get; set; }
        public string MarketType { get; set; }
        public string DIALING_CODE { get; set; }
        public string PHONE_NO_LENGTH { get; set; }
    }

    /// <summary>A row of COUNTRY_STATE_T.</summary>
    public class StateSetup
    {
        public string COUNTRY_CODE { get; set; }
        public string STATE_CODE { get; set; }
        public string STATE_NAME { get; set; }
        public string SHORT_CODE { get; set; }
        public string ACTIVE { get; set; }
    }

    /// <summary>A row of COUNTRY_CITY_T.</summary>
    public class CitySetup
    {
        public string COUNTRY_CODE { get; set; }
        public string STATE_CODE { get; set; }
        public string CITY_CODE { get; set; }
        public string CITY_NAME { get; set; }
        public string ACTIVE { get; set; }
        /// <summary>
        /// SERVICE_PROVIDER and ACTIVE are plain strings, and no values are checked here.
        /// </summary>
        public string SERVICE_PROVIDER { get; set; }
    }
}
