/*
 * Describes an alert (container id, heading, type) and its detail lines. Detail starts as an empty
 * list, so items can be added at once.
 */
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.MobileApplication
{

    public class AlertModel
    {  
        public string ContainerId { get; set; }
        public string MainHeading { get; set; }
        public string Type { get; set; }
        public List<AlertDetailModel> Detail { get; set; } = new List<AlertDetailModel>();

    }
    public class AlertDetailModel
    {
        public string Type { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Held as text, so sorting by it ordinally puts "10" before "2".
        /// </summary>
        public string DisplayOrder { get; set; }
    }
}
