-- TICKET_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildTicketSubType.cs, DBServiceChildTicketType.cs, CustomerApiService.GeneralTakaful.cs, ReportsService.AddressAndTaskExtract.cs and 3 more
-- Placed here from unqualified use in joins (table not certain): DD, MM, YYYY, YYYYSYSDATEAND
create table ticket_t (
    org_id                 numeric,
    application_id         varchar,
    callback_email         varchar,
    closed_at              timestamp(0),
    completion_attachment  varchar,
    comp_comments          varchar,
    dd                     numeric,
    document_no            varchar,
    document_type          varchar,
    file_path              varchar,
    ism                    varchar,
    ism_department         varchar,
    mm                     numeric,
    operation_mode         varchar,
    partner_branch_id      numeric,
    partner_id             numeric,
    responsible_dept       varchar,
    responsible_person     varchar,
    ticket_detail          varchar,
    ticket_id              varchar,
    ticket_ref_no          varchar,
    ticket_status          varchar,
    ticket_sub_type        varchar,
    ticket_type            varchar,
    yyyy                   numeric,
    yyyysysdateand         numeric,
    created_by             varchar,
    creation_date          timestamp(0),
    last_updated_by        varchar,
    last_update_date       timestamp(0)
);
