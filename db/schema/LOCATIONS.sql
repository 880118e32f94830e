-- LOCATIONS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: HRMSLetterPage.aspx.cs, Salary.aspx.cs, CandidateService.cs, CommonParamsHRMSService.cs and 4 more
create table locations (
    org_id      numeric,
    id          varchar,
    name        varchar
);
