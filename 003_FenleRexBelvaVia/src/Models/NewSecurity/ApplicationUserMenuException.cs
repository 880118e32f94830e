/*
 * Records a per-user exception on one menu; USERID is a string here, though other models use int.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class ApplicationUserMenuException
    {
        public int APPLICATION_ID { get; set; }
        public int MENU_ID { get; set; }
        public string USERID { get; set; }
        public string EXCEPTION_TYPE { get; set; }
    }

}
