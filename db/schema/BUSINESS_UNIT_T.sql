-- BUSINESS_UNIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AdviceInquery.aspx.cs, GLReportViewer.aspx.cs, CommonParamsGLASService.PendingMemberReport.cs, DimensionService.cs and 8 more
create table business_unit_t (
    org_id      numeric,
    active      varchar,
    bu_name     varchar,
    bu_ref      varchar
);
