// Stand-in for the IIdentity extension GetUserId() of Microsoft.AspNet.Identity.Core (namespace
// Microsoft.AspNet.Identity), the one member of that library the project calls (HRReviewService and
// PerformancePlanManagerDashboardServices, on HttpContext.Current.User.Identity).
using System;
using System.Security.Claims;
using System.Security.Principal;

namespace Microsoft.AspNet.Identity
{
    public static class IdentityExtensions
    {
        /// <summary>
        /// The value of the identity's name-identifier claim (ClaimTypes.NameIdentifier), or null when it is
        /// not a claims identity or has no such claim. The project's own sign-in (CalvoVio/OAuth) issues Name
        /// and Sid claims only, so this is null for its users unless that sign-in adds the claim.
        /// </summary>
        public static string GetUserId(this IIdentity identity)
        {
            if (identity == null) throw new ArgumentNullException("identity");
            var claims = identity as ClaimsIdentity;
            if (claims == null) return null;
            Claim claim = claims.FindFirst(ClaimTypes.NameIdentifier);
            return claim != null ? claim.Value : null;
        }
    }
}
