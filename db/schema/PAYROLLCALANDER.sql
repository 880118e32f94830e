-- PAYROLLCALANDER: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, CommonParamsHRMSService.cs, AssignBulkElementsService.cs, CoreHRReportsService.cs and 4 more
create table payrollcalander (
    org_id             numeric,
    name               varchar,
    payrollcalanderid  numeric
);
