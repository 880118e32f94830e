/*
 * Owner or insured header for a group life policy, giving references, dates and client details. It
 * holds the insured-person rows and their head counts by gender, age and smoker status.
 */
using FenleRex.WelneLix.Models.GLAS;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class GroupLifeOwnerInfoDataModel
    {
        public string DOCREFERENCENO { get; set; }
        public string MASTERREFNO { get; set; }
        public string EXPIRYDATE { get; set; }
        public string CommDate { get; set; }
        public string ClientShortDesc { get; set; }
        public string ClientDesc { get; set; }
        public int ClientCode { get; set; }
        public string BaseDocNo { get; set; }
        /// <summary>
        /// The three dictionaries are set independently of InsuredPersons, so nothing here keeps
        /// the counts in step with the array.
        /// </summary>
        public GLPolicyInsuredPersonsDataModel[] InsuredPersons { get; set; }
        public Dictionary<string, int> InsuredPersonsByGender { get; set; }
        public Dictionary<string, int> InsuredPersonsByAge { get; set; }
        public Dictionary<string, int> InsuredPersonsBySmoker { get; set; }
    }
}
