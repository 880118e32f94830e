-- IL_ALLOC_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UnitReport.aspx.cs, UnitReportService.cs, ProductionCommisionProcessService.cs, SurplusProcessService.cs and 10 more
create table il_alloc_type_setup_t (
    org_id       numeric,
    report_code  varchar,
    type_code    numeric,
    type_desc    varchar
);
