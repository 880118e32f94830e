/*
 * Carries one row of screen layout settings as a plain property bag: ids for organisation, screen,
 * view and sub-view, a field id with its status and container, and a display order.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class ILScreenDataModel
    {
        public int ORG_ID { get; set; }
        public int SCREEN_ID { get; set; }
        public string ACTIVE_TAG { get; set; }
        public string DESCRIPTION { get; set; }
        public int VIEW_ID { get; set; }
        public string VIEW_DESCRIPTION { get; set; }
        public int SUB_VIEW_ID { get; set; }
        public string FIELD_ID { get; set; }
        public string COLUMN_STATUS { get; set; }
        public string ContainerId { get; set; }
        public int DISPLAY_ORDER { get; set; }
    }
}
