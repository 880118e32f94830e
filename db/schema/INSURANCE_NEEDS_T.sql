-- INSURANCE_NEEDS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ReportForWebFormChildNeedAnalysis.cs, ProposalReportGBA.aspx.cs, ZealUploadUtilityService.ChecklistsAndStatuses.cs and 1 more
create table insurance_needs_t (
    org_id             numeric,
    description        varchar,
    insurance_need_id  numeric,
    other_lang_desc    varchar,
    active             varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
