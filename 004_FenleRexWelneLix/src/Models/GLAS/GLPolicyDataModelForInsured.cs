/*
 * Summary counts for insured persons across policies, with head counts keyed by gender, age and
 * smoker status.
 */
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class GLPolicyDataModelForInsured
    {
        public int TotalNoOfPolicies { get; set; }
        public Dictionary<string, int> InsuredPersonsByGender { get; set; }
        public Dictionary<string, int> InsuredPersonsByAge { get; set; }
        public Dictionary<string, int> InsuredPersonsBySmoker { get; set; }
    }
}
