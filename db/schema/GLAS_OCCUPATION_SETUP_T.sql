-- GLAS_OCCUPATION_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildAnnexture01.cs, ApplicationFormVELMEBEX.aspx.cs, CheckList.aspx.cs, ReportForWebFormChildNeedAnalysis.cs and 7 more
create table glas_occupation_setup_t (
    org_id           numeric,
    active           varchar,
    code             numeric,
    occupation_code  numeric,
    occupation_desc  varchar,
    class_code       varchar,
    decision_tag     varchar,
    created_by       varchar,
    creation_date    timestamp(0)
);
