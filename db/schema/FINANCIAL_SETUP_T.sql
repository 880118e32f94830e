-- FINANCIAL_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ReportForWebFormChildNeedAnalysis.cs, ProposalReportGBA.aspx.cs, ZealUploadUtilityService.UnderwritingSetups.cs and 1 more
create table financial_setup_t (
    org_id          numeric,
    description     varchar,
    financial_id    numeric,
    financial_type  varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
