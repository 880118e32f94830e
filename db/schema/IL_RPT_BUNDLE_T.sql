-- IL_RPT_BUNDLE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportBundleService.cs, ReportsService.ExcelReports.cs
create table il_rpt_bundle_t (
    org_id      numeric,
    active_tag  varchar,
    app_id      numeric,
    bundle_id   numeric,
    report_id   numeric
);
