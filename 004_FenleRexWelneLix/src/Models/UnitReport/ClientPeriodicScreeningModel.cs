/*
 * Holds one client screening result as text: identity, birth date, match type, search sources and
 * alias. It carries two address blocks with the same parts. Fields ending in 1 form the second
 * block and are filled independently of the first.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.UnitReport
{
    public class ClientPeriodicScreeningModel
    {
        public string Id { get; set; }
        public string IssueDate { get; set; }
        public string Name { get; set; }
        public string FatherHusbandName { get; set; }
        public string IdentificationNumber { get; set; }
        public string DOB { get; set; }
        public string Address { get; set; }
        public string CityTehsilTown { get; set; }
        public string Country { get; set; }
        public string CandidateMatchType { get; set; }
        public string SearchSources { get; set; }
        public string Alias { get; set; }
        public string IdentificationNumberType { get; set; }
        public string AccountHolderNature { get; set; }
        public string NationalityPOB { get; set; }
        public string Passport { get; set; }

        /// <summary>
        /// District and StateProvince belong to the first address block, next to Address and
        /// CityTehsilTown above.
        /// </summary>
        public string District { get; set; }
        public string StateProvince { get; set; }

        /// <summary>
        /// Second address block, mirroring Address, CityTehsilTown, District, StateProvince and
        /// Country.
        /// </summary>
        public string Address1 { get; set; }
        public string CityTehsilTown1 { get; set; }
        public string District1 { get; set; }
        public string StateProvince1 { get; set; }
        public string Country1 { get; set; }
    }
}
