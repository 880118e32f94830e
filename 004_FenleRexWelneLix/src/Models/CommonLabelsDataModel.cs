/*
 * Exposes UI label texts as read-only properties. Each getter calls ZealLabels.GetString with a
 * fixed key on every read, so nothing is cached and a changed label source shows on the next
 * access.
 */
using FenleRex.WelneLix.CalvoVio;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;


namespace FenleRex.WelneLix.Models
{
    public class CommonLabelsDataModel
    {
        public string BasicContributionModal
        {
            get { return ZealLabels.GetString("lbl_basic_contribution_modal"); }
        }

        public string PolicyTerm
        {
            get { return ZealLabels.GetString("lbl_heading_Membership_Term_POS"); }
        }

        public string PaymentTerm
        {
            get { return ZealLabels.GetString("lbl_heading_Contribution_Term_POS"); }
        }
         
        public string PaymentMode
        {
            get { return ZealLabels.GetString("lbl_heading_Mode_of_Payment_POS"); }
        }

        public string CoverMultiple
        {
            get { return ZealLabels.GetString("lbl_heading_Cover_Multiple_POS"); }
        }

        public string SumCovered
        {
            get { return ZealLabels.GetString("lbl_heading_Face_Value_POS"); }
        }
        public string SumCoveredIndex
        {
            get { return ZealLabels.GetString("lbl_heading_Sum_Covered_Indexation_POS"); }
        }
        public string ContributionIndex
        {
            get { return ZealLabels.GetString("lbl_heading_Contribution_Indexation_POS"); }
        }
        public string CNICNo
        {
            get { return ZealLabels.GetString("lbl_cnic_no"); }
        }
		
        /// <summary>
        /// CNICNoLength runs ToInt32 on the label text at every read, so the label stored under
        /// lbl_cnic_length must hold a whole number; for example, a label of "15" gives 15.
        /// </summary>
        public int CNICNoLength
        {
            get { return ZealLabels.GetString("lbl_cnic_length").ToInt32(); }
        }

    }
}
