-- HCM_TICKET_UPDATE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomerApiService.GeneralTakaful.cs, ReportsService.AddressAndTaskExtract.cs, ReportsService.ServiceDesk.cs, DBServiceChildTicketing.cs and 1 more
create table hcm_ticket_update_t (
    org_id              numeric,
    attachment_link     varchar,
    auto_tag            varchar,
    document_no         varchar,
    email_enable        varchar,
    ism                 varchar,
    ism_department      varchar,
    next_follow_up      timestamp(0),
    ticket_id           varchar,
    ticket_update_id    numeric,
    tkt_update_desc     varchar,
    tkt_update_summary  varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
