/*
 * One field's id and label, with its visibility held as a string rather than a bool.
 */
namespace FenleRex.DordaTia.Models
{
    public class DBControlFieldDataModel
    {
        public string FIELD_ID { get; set; }
        public string FIELD_LABEL { get; set; }
        public string VISIBLE { get; set; }
    }
}
