-- TICKET_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomerApiService.GeneralTakaful.cs, ReportsService.AddressAndTaskExtract.cs, ReportsService.ServiceDesk.cs, TicketService.cs
create table ticket_type_t (
    org_id             numeric,
    ticket_type_id     varchar,
    ticket_type_title  varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
