/*
 * Describes one tab of a menu, keyed by application, menu and tab ids; ACTIVE is a string here,
 * unlike the int on ApplicationMenu.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class ApplicationMenuTab
    {
        public int APPLICATION_ID { get; set; }
        public int MENU_ID { get; set; }
        public int TAB_ID { get; set; }
        public string TAB_DESC { get; set; }
        public string TAB_HTML_ID { get; set; }
        public string ACTIVE { get; set; }
    }
}
