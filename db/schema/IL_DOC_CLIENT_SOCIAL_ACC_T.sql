-- IL_DOC_CLIENT_SOCIAL_ACC_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs, ILNonFinancialLoggerService.cs, ProposalEntryService.ProfileLookups.cs
create table il_doc_client_social_acc_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    account_desc       varchar,
    account_id         varchar,
    account_type       numeric,
    account_url        varchar,
    client_code        varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
