-- INSURANCE_HISTORY_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ReportForWebFormChildNeedAnalysis.cs, ProposalReportGBA.aspx.cs, DBServiceChildProposalInsuranceHistory.cs and 1 more
create table insurance_history_detail_t (
    org_id                   numeric,
    branch_id                numeric,
    application_id           varchar,
    client_code              numeric,
    company                  varchar,
    condition_of_acceptance  varchar,
    contribution             numeric,
    document_no              varchar,
    document_type            varchar,
    document_year            varchar,
    endorsement_no           varchar,
    issue_count              varchar,
    issue_date               timestamp(0),
    main_product_code        numeric,
    need_analysis_purpose    varchar,
    policy_or_proposal_no    varchar,
    record_type              varchar,
    sub_product_code         numeric,
    sum_assured              numeric,
    takaful_type             varchar,
    created_by               varchar,
    creation_date            timestamp(0)
);
