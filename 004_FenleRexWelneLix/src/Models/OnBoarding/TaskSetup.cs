/*
 * Task definition with an id, a description and a string ACTIVE flag.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class TaskSetup
    {
        public int TASK_ID { get; set; }
        public string TASK_DESC { get; set; }
        public string ACTIVE { get; set; }
    }
}
