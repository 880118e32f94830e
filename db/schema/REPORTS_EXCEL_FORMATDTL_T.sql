-- REPORTS_EXCEL_FORMATDTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ReportsService.BankRevenue.cs
create table reports_excel_formatdtl_t (
    org_id       numeric,
    column_type  varchar,
    new_name     varchar,
    old_name     varchar,
    report_id    numeric,
    serial_no    numeric
);
