-- IL_NA_FINANCIAL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ReportForWebFormChildNeedAnalysis.cs, ProposalReportGBA.aspx.cs, BulkPOSService.cs and 3 more
create table il_na_financial_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    current_year_value  varchar,
    document_no         varchar,
    document_type       varchar,
    document_year       varchar,
    endorsement_no      varchar,
    financial_id        numeric,
    issue_count         varchar,
    last_year_value     varchar,
    main_product_code   numeric,
    na_code             varchar,
    record_type         varchar,
    sr_code             numeric,
    sub_product_code    numeric,
    takaful_type        varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
