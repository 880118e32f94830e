/*
 * Bundles a DataTable with an array of field descriptors that give each field's id, label and
 * visibility.
 */
using System.Data;

namespace FenleRex.DordaTia.Models
{
    public class DBControlsDataModel
    {
        public DataTable data { get; set; }
        public DBControlFieldDataModel[] md_fields { get; set; }

    }
}
