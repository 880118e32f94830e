-- IL_DOC_STATUS_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPMDPostingService.cs, ADNTPSS.aspx.cs, ApplicationFormVELMEBEX.aspx.cs, BankRevenue.rdlc.aspx.cs and 67 more
-- Placed here from unqualified use in joins (table not certain): PERSISTENCY_FLAG
create table il_doc_status_setup_t (
    org_id               numeric,
    active               varchar,
    category_code        numeric,
    claim_tag            varchar,
    event_code           numeric,
    group_code           numeric,
    is_inforce_status    varchar,
    monthly_process_tag  varchar,
    persistency_flag     varchar,
    report_path          varchar,
    status_code          numeric,
    status_desc          varchar,
    status_desc_print    varchar,
    surplus_tag          varchar,
    top_up_tag           varchar,
    manual_code          varchar,
    min_residual_value   varchar,
    created_by           varchar,
    creation_date        timestamp(0)
);
