-- Task register, ticketing and the common routes (attachments, mobile application, WhatsApp hook).
-- Reserve words the code reads through CacheManager.GetReserveWord: where attachments are kept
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
-- OPERATION MODE). The task
-- joins want the details' ACTIVE = '1', the ticket one 'Y'.

select pg_temp.seed_param(12, 'TASK CATEGORY', 'D=Development|S=Support|T=Testing', '1');
select pg_temp.seed_param(12, 'TASK PRIORITY', 'H=High|M=Medium|L=Low', '1');
select pg_temp.seed_param(12, 'TASK STATUS', 'IP=In Progress|H=On Hold|C=Closed', '1');
select pg_temp.seed_param(12, 'OPERATION MODE', 'S=Single|T=Team', 'Y');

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
