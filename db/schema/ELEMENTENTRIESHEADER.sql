-- ELEMENTENTRIESHEADER: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, AssignBulkElementsService.cs, EmployeeElementsService.cs
create table elemententriesheader (
    org_id             numeric,
    payrollcalanderid  numeric,
    periodnumber       numeric,
    -- columns the routines in zz_*.sql use (their SQL builds the column lists at run time)
    employeeid                   numeric
);
