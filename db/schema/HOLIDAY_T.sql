-- HOLIDAY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: HolidayService.cs, CommonParamsService.cs, TicketService.cs
create table holiday_t (
    org_id        numeric,
    hold_date     timestamp(0),
    holiday_name  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
