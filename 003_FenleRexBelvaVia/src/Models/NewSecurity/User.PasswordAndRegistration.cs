/*
 * Extends the partial User class with a new password, a creation date, crosswalk codes, a cancel
 * reason and key data.
 */
using FenleRex.DordaTia.Models;
using FenleRex.BelvaVia.Models.Payments;

namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public partial class User
    {
        public string PASSWORD_NEW { get; set; }

        public string CreateDate { get; set; }
        public CrossWalkDataModel[] CrossWalkData { get; set; }

        public string CANCEL_REASON { get; set; }

        public KeyGenerationModel KeyInfo { get; set; }
    }
}
