-- TKT_RESPONSIBLE_PERSON_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TicketService.cs
create table tkt_responsible_person_t (
    resp_person_id  numeric,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
