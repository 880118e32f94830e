-- TICKET_REASSIGN_ISM_MAPP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TicketService.cs
create table ticket_reassign_ism_mapp_t (
    org_id              numeric,
    ism                 varchar,
    ism_code            varchar,
    ticket_sub_type_id  varchar,
    ticket_type_id      varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0),
    reassign_map_id     numeric
);
