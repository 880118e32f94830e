-- IL_PROF_INCOME_SOURCE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, CheckList.aspx.cs, ReportForWebFormChildNeedAnalysis.cs, ProposalReportGBA.aspx.cs and 4 more
create table il_prof_income_source_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    client_code        varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    income_source_id   varchar,
    info_id            numeric,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
