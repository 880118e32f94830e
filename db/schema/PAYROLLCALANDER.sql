-- PAYROLLCALANDER: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, CommonParamsHRMSService.cs, AssignBulkElementsService.cs, CoreHRReportsService.cs and 4 more
create table payrollcalander (
    org_id             numeric,
    name               varchar,
    payrollcalanderid  numeric,
    numberofyears      numeric,
    periodtype         numeric,
    fiscalyear         varchar,
    firstperiodenddate  timestamp(0),
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
