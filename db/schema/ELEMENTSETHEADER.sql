-- ELEMENTSETHEADER: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, RollbackRunPayrollService.cs
create table elementsetheader (
    org_id          numeric,
    active          varchar,
    elementsetid    numeric,
    elementsetname  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
