/*
 * Carries one user's chosen organisation, application and branch, each as an id with its
 * description, plus a flag for multiple branches.
 */
namespace FenleRex.DordaTia.Models
{
    public class AppSelectionDataModel
    {
        public int USERID { get; set; }
        public string USERNAME { get; set; }
        public int ORG_ID { get; set; }
        public string ORG_DESC { get; set; }
        public int APP_ID { get; set; }
        public string APP_DESC { get; set; }
        public int BRANCH_ID { get; set; }
        public string BRANCH_DESC { get; set; }
        public bool MultiBranchExists { get; set; }
    }
}
