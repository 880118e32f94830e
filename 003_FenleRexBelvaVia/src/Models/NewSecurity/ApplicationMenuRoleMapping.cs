/*
 * Bundles, for one application, role and menu, the arrays of menu, tab and other restriction
 * mappings into a single object.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class ApplicationMenuRoleMapping
    {
        public int APPLICATION_ID { get; set; }
        public int ROLE_ID { get; set; }
        public int MENU_ID { get; set; }
        public AppMenuRoleMapping[] MenuRoles { get; set; }
        public AppMenuRoleTabMapping[] MenuTabRoles { get; set; }
        public RestrictionRoleMapping[] OtherRestrictions { get; set; }
    }
}
