/*
 * Holds one role's permissions on a single tab within a menu; it repeats the menu-level shape with
 * TAB_ID added to the key.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class AppMenuRoleTabMapping
    {
        public int APPLICATION_ID { get; set; }
        public int ROLE_ID { get; set; }
        public int MENU_ID { get; set; }
        public int TAB_ID { get; set; }
        /// <summary>
        /// Each action flag is a string, not a bool.
        /// </summary>
        public string CONTROL_VIEW { get; set; }
        public string CONTROL_ADD { get; set; }
        public string CONTROL_UPDATE { get; set; }
        public string CONTROL_DELETE { get; set; }
        public string CONTROL_VERIFY { get; set; }
        public string CONTROL_APPROVE { get; set; }
    }

}
