/*
 * One employee's answer to a form field or task, keyed by employee, form, serial, custom form,
 * field and task ids. The submit, completion and return details and the dates are strings.
 * EMPLOYEE_ID is text while USER_ID is an int.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class EmployeeForm
    {
        public string EMPLOYEE_ID { get; set; }
        public int FORM_ID { get; set; }
        public int SERIAL_NO { get; set; }
        public int CUSTOM_FORM_ID { get; set; }
        public int FIELD_ID { get; set; }
        public string START_DATE { get; set; }
        public int USER_ID { get; set; }
        public int TASK_ID { get; set; }
        public string ANSWER { get; set; }
        public string SUBMIT_TAG { get; set; }
        public string SUBMIT_DATE { get; set; }
        public string RETURN_REASON { get; set; }
        public string COMPLETED_TAG { get; set; }
        public string NEW_END_DATE { get; set; }
    }
}
