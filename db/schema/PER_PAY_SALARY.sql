-- PER_PAY_SALARY: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, FenleRex.WelneLix.Services.DBServiceChildLoanRequest.cs, CoreHRReportsService.cs, EmployeeSetupService.cs and 2 more
create table per_pay_salary (
    org_id            numeric,
    active            varchar,
    changeamount      numeric,
    changepercentage  numeric,
    employeeid        numeric,
    fromdate          timestamp(0),
    salary            numeric,
    salaryid          numeric,
    salarystatus      varchar,
    todate            timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0)
);
