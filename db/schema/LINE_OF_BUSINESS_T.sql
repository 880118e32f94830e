-- LINE_OF_BUSINESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AdviceInquery.aspx.cs, GLReportViewer.aspx.cs, CommonParamsGLASService.PendingMemberReport.cs, DimensionService.cs and 9 more
create table line_of_business_t (
    org_id      numeric,
    active      varchar,
    lob_name    varchar,
    lob_ref     varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
