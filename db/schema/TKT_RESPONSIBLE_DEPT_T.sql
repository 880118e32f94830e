-- TKT_RESPONSIBLE_DEPT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomerApiService.GeneralTakaful.cs, ReportsService.AddressAndTaskExtract.cs, ReportsService.ServiceDesk.cs, TicketService.cs
create table tkt_responsible_dept_t (
    org_id      numeric,
    dept_id     varchar,
    dept_name   varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
