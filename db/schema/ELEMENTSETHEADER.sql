-- ELEMENTSETHEADER: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, RollbackRunPayrollService.cs
create table elementsetheader (
    org_id          numeric,
    active          varchar,
    elementsetid    numeric,
    elementsetname  varchar
);
