-- REPORTS_RDLC_PATH_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportsService.PoliciesAndAgeing.cs
create table reports_rdlc_path_t (
    org_id       numeric,
    child_class  varchar,
    rdlc_path    varchar,
    report_path  varchar
);
