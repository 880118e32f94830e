-- GRADES: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: Salary.aspx.cs, CandidateService.cs, CommonParamsHRMSService.cs, CoreHRReportsService.cs and 2 more
create table grades (
    org_id      numeric,
    gradeid     varchar,
    name        varchar
);
