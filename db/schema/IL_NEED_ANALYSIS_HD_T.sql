-- IL_NEED_ANALYSIS_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ReportForWebFormChildNeedAnalysis.cs, ProposalReportGBA.aspx.cs, BulkPOSService.cs and 3 more
create table il_need_analysis_hd_t (
    org_id                   numeric,
    branch_id                numeric,
    application_id           varchar,
    appetite_for_risk_recom  varchar,
    document_no              varchar,
    document_type            varchar,
    document_year            varchar,
    endorsement_no           varchar,
    issue_count              varchar,
    life_stage_recom         varchar,
    main_product_code        numeric,
    na_code                  varchar,
    protection_need_recom    varchar,
    record_type              varchar,
    saving_need              varchar,
    sub_product_code         numeric,
    takaful_type             varchar,
    created_by               varchar,
    creation_date            timestamp(0)
);
