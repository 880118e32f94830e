-- Task register, ticketing and the common routes (attachments, mobile application, WhatsApp hook).
-- Reserve words the code reads through BriroTo.GetReserveWord: where attachments are kept
-- (ProjectGlobalValues.GetFilingUploadPath for UploadController/DownloadController and the task files
-- of UserProjectController; the ticket attachments of TicketController and TicketTypeController).
insert into sm_application_config_t (config_name, config_value)
select v.n, v.v from (values
    ('CLIENT_ATTACHMENT_PATH', '/tmp/welnelix/uploads/'),
    ('TICKET_UPLOAD_PATH', '/tmp/welnelix/uploads/tickets/'),
    ('TICKET_PATH', 'Ticket'),
    ('TICKET_SUB_TYPE_PATH', 'TicketSubType')) v(n, v)
where not exists (select 1 from sm_application_config_t c where c.config_name = v.n);

-- Ticket numbers (DBServiceChildTicketing.BeforeSave): TICKET_ID from NumberGenerationService with the
-- number generation code TICKET_NO (numbered per organisation), TICKET_REF_NO from the reference format
-- TICKET_REFERENCE ("TKT-" and the ticket number).
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'TICKET_NO', '6');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc)
values (1, 'TICKET_NO', '1', 'ORG_ID', 'C', 'Ticket number per organisation');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value) values
    (1, 'TICKET_REFERENCE', 1, 1, 'F', 'TKT-'),
    (1, 'TICKET_REFERENCE', 2, 2, 'DB', 'TICKET_ID');

-- General parameter setups of application 12 that the task and ticket lookups join by name
-- (UserProjectService: TASK CATEGORY, TASK PRIORITY, TASK STATUS; TicketService.GetOperationMode:
-- OPERATION MODE), numbered after what application 12 holds already; skipped when present. The task
-- joins want the details' ACTIVE = '1', the ticket one 'Y'.
create function pg_temp.common_setup(p_name varchar, p_rows varchar, p_active varchar) returns void language plpgsql as $$
declare
    v_setup numeric;
    v_item  varchar;
    v_n     numeric := 0;
begin
    if exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = 12 and setup_name = p_name) then
        return;
    end if;
    select coalesce(max(setup_id), 0) + 1 into v_setup from gen_param_setuphd_t where org_id = 1 and application_id = 12;
    insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active) values (1, 12, v_setup, p_name, 'Y');
    foreach v_item in array string_to_array(p_rows, '|') loop
        v_n := v_n + 1;
        insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active, display_order, default_tag)
        values (1, 12, v_setup, v_n, split_part(v_item, '=', 1), split_part(v_item, '=', 2), p_active, v_n, case when v_n = 1 then 'Y' else 'N' end);
    end loop;
end $$;

select pg_temp.common_setup('TASK CATEGORY', 'D=Development|S=Support|T=Testing', '1');
select pg_temp.common_setup('TASK PRIORITY', 'H=High|M=Medium|L=Low', '1');
select pg_temp.common_setup('TASK STATUS', 'IP=In Progress|H=On Hold|C=Closed', '1');
select pg_temp.common_setup('OPERATION MODE', 'S=Single|T=Team', 'Y');

-- Required field of the ticket type screen (DBService.CheckMandatoryValues, container TicketTypeSetup).
insert into sm_mandatory_fields_t (org_id, container_id, field_id, field_label, table_name, visible)
values (1, 'TicketTypeSetup', 'TICKET_TYPE_TITLE', 'Ticket Type Title', 'TICKET_TYPE_T', 'Y');

-- The e-mails UserProjectService sends (templates 6 task created, 7 task closed, 8 task update, 9 task
-- re-assigned; it fills the <...> place holders); kept when another file made these ids already.
insert into email_templates_t (org_id, application_id, template_id, template_type_id, template_name, template_subject, template_body)
select 1, '12', t.id, 'E', t.name, t.subject, t.body from (values
    (6, 'Task Created', 'Task # <task_id> created: <task_name>',
     E'Dear <task_assignee_user>,\n\n<task_creator_user> assigned you task # <task_id> "<task_name>" in project <project_name>:\n<task_desc>'),
    (7, 'Task Closed', 'Task # <task_id> closed: <task_name>',
     E'Dear <task_assignee_user>,\n\nTask # <task_id> "<task_name>" in project <project_name> is closed.\n<task_desc>'),
    (8, 'Task Update', 'Task # <task_id> updated: <task_name>',
     E'Dear <task_creator_user>,\n\n<task_assignee_user> updated task # <task_id> "<task_name>" in project <project_name>:\n<task_update_description>'),
    (9, 'Task Re-assigned', 'Task # <task_id> re-assigned: <task_name>',
     E'Dear <task_assignee_user>,\n\n<reassigned_by> re-assigned task # <task_id> "<task_name>" in project <project_name> to you:\n<task_update_description>')
) t(id, name, subject, body)
where not exists (select 1 from email_templates_t e where e.template_id = t.id);
