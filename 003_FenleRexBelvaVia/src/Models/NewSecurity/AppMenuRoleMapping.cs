/*
 * Holds one role's permissions on one menu of one application, keyed by three integer ids, with
 * one string flag per action from view to approve.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class AppMenuRoleMapping
    {
        public int APPLICATION_ID { get; set; }
        public int ROLE_ID { get; set; }
        public int MENU_ID { get; set; }
        public string CONTROL_VIEW { get; set; }
        public string CONTROL_ADD { get; set; }
        public string CONTROL_UPDATE { get; set; }
        public string CONTROL_DELETE { get; set; }
        public string CONTROL_VERIFY { get; set; }
        public string CONTROL_APPROVE { get; set; }
    }

}
