/*
 * Attachment stored against an employee's form entry. It repeats EmployeeForm's key fields
 * (employee, form, task, field, custom form, serial) and adds Attachment's id, description,
 * location, text and ACTIVE flag.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class UserAttachment
    {
        public string EMPLOYEE_ID { get; set; }
        public int FORM_ID { get; set; }
        public int TASK_ID { get; set; }
        public int FIELD_ID { get; set; }
        public int CUSTOM_FORM_ID { get; set; }
        public int SERIAL_NO { get; set; }
        public int ATTACHMENT_ID { get; set; }
        public string ATTACHMENT_DESC { get; set; }
        public string ATTACHMENT_LOCATION { get; set; }
        public string ATTACHMENT_TEXT { get; set; }
        public string ACTIVE { get; set; }
    }
}
