-- Tables the code names with the HCM schema (HCM.FORM_SETUP_T, HCM.LOAN_REQUEST_T, ...). They live in public,
-- where the unqualified names find them; each HCM.<name> is a plain view of the public table, so both names
-- read and write the same rows (simple views are updatable). Loads after the tables (zz_ sorts last).
-- A view keeps the columns its table had when it was made: after adding a column to one of these tables,
-- make its view again (create or replace view hcm.<name> as select * from public.<name>).
create or replace view hcm.assignments as select * from public.assignments;
create or replace view hcm.attachments_t as select * from public.attachments_t;
create or replace view hcm.column_setup_t as select * from public.column_setup_t;
create or replace view hcm.cust_tax_setup_t as select * from public.cust_tax_setup_t;
create or replace view hcm.custom_form_fields_mapping_t as select * from public.custom_form_fields_mapping_t;
create or replace view hcm.custom_forms_fields_t as select * from public.custom_forms_fields_t;
create or replace view hcm.custom_forms_setup_t as select * from public.custom_forms_setup_t;
create or replace view hcm.custom_tab_t as select * from public.custom_tab_t;
create or replace view hcm.employee as select * from public.employee;
create or replace view hcm.employee_form_history_t as select * from public.employee_form_history_t;
create or replace view hcm.employee_forms_attachments_t as select * from public.employee_forms_attachments_t;
create or replace view hcm.employee_forms_t as select * from public.employee_forms_t;
create or replace view hcm.employee_forms_tasks_forms_t as select * from public.employee_forms_tasks_forms_t;
create or replace view hcm.employee_forms_tasks_t as select * from public.employee_forms_tasks_t;
create or replace view hcm.employee_level_supervisors_t as select * from public.employee_level_supervisors_t;
create or replace view hcm.form_entry_type_t as select * from public.form_entry_type_t;
create or replace view hcm.form_field_attachments_t as select * from public.form_field_attachments_t;
create or replace view hcm.form_group_mapping_t as select * from public.form_group_mapping_t;
create or replace view hcm.form_group_t as select * from public.form_group_t;
create or replace view hcm.form_setup_t as select * from public.form_setup_t;
create or replace view hcm.form_task_attachments_t as select * from public.form_task_attachments_t;
create or replace view hcm.form_task_form_attachments_t as select * from public.form_task_form_attachments_t;
create or replace view hcm.form_task_mapping_t as select * from public.form_task_mapping_t;
create or replace view hcm.form_type_setup_t as select * from public.form_type_setup_t;
create or replace view hcm.hcm_ticket_update_t as select * from public.hcm_ticket_update_t;
create or replace view hcm.hr_employee_attendance_t as select * from public.hr_employee_attendance_t;
create or replace view hcm.leave_marking_t as select * from public.leave_marking_t;
create or replace view hcm.leave_policy as select * from public.leave_policy;
create or replace view hcm.leave_policy_mapping_t as select * from public.leave_policy_mapping_t;
create or replace view hcm.lms_course_feedback_t as select * from public.lms_course_feedback_t;
create or replace view hcm.lms_feedback_questions_t as select * from public.lms_feedback_questions_t;
create or replace view hcm.loan_request_t as select * from public.loan_request_t;
create or replace view hcm.message_images_t as select * from public.message_images_t;
create or replace view hcm.message_setup_t as select * from public.message_setup_t;
create or replace view hcm.message_type_setup_t as select * from public.message_type_setup_t;
create or replace view hcm.my_events_t as select * from public.my_events_t;
create or replace view hcm.per_pay_salary as select * from public.per_pay_salary;
create or replace view hcm.task_setup_t as select * from public.task_setup_t;
create or replace view hcm.task_type_setup_t as select * from public.task_type_setup_t;
create or replace view hcm.value_set_values_t as select * from public.value_set_values_t;
create or replace view hcm.value_sets_t as select * from public.value_sets_t;
