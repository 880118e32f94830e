-- REPORTS_EXCEL_FORMATHD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ReportsService.BankRevenue.cs
create table reports_excel_formathd_t (
    org_id       numeric,
    report_id    numeric,
    report_name  varchar
);
