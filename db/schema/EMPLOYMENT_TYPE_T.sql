-- EMPLOYMENT_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, CheckList.aspx.cs, ReportForWebFormChildNeedAnalysis.cs, ProposalReportGBA.aspx.cs and 2 more
create table employment_type_t (
    org_id               numeric,
    employment_class_id  varchar,
    employment_type      varchar,
    employment_type_id   numeric,
    created_by           varchar,
    creation_date        timestamp(0)
);
