/*
 * Describes one menu entry of an application: its place in the menu tree, display order, route
 * target, icon, type and active state.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class ApplicationMenu
    {
        public int APPLICATION_ID { get; set; }
        public int MENU_ID { get; set; }
        /// <summary>
        /// Nullable, so a menu entry can exist with no parent id at all.
        /// </summary>
        public int? PARENT_MENU_ID { get; set; }
        public int DISPLAY_ORDER { get; set; }
        public string MENU_DESC { get; set; }
        public string MENU_DESC_DETAIL { get; set; }
        public string MENU_URL { get; set; }
        public string MENU_CONTROLLER_NAME { get; set; }
        public string MENU_ACTION_NAME { get; set; }
        public string MENU_ICON { get; set; }
        public string MENU_TYPE { get; set; }
        public int ACTIVE { get; set; }
        public string DEFAULT_MENU { get; set; }

        /// <summary>
        /// These PREVIOUS_ ids are separate from MENU_ID and APPLICATION_ID, so one instance can
        /// hold two key pairs at once.
        /// </summary>
        public int PREVIOUS_MENU_ID { get; set; }

        public int PREVIOUS_APPLICATION_ID { get; set; }
    }
}
