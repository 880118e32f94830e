-- QUALIFICATIONS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, CoreHRReportsService.cs, EmployeeSetupService.cs
create table qualifications (
    org_id          numeric,
    completiondate  timestamp(0),
    degree          varchar,
    employeeid      varchar,
    institute       numeric,
    startdate       timestamp(0)
);
