-- PREVIOUSEMPLOYMENTS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, CoreHRReportsService.cs, EmployeeSetupService.cs
create table previousemployments (
    org_id      numeric,
    country     numeric,
    employeeid  varchar,
    employer    varchar,
    enddate     timestamp(0),
    jobtitle    varchar,
    startdate   timestamp(0)
);
