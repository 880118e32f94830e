-- IL_DOC_CLIENT_BANK_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ProposalReportGBA.aspx.cs, VELMEBEXIllustartion.aspx.cs, DBServiceChildProposalClientBank.cs and 11 more
create table il_doc_client_bank_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    account_desc       varchar,
    account_id         varchar,
    account_no         varchar,
    account_title      varchar,
    account_type       varchar,
    account_url        varchar,
    bank_code          numeric,
    branch_code        varchar,
    client_code        varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    iban               varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    active             varchar,
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
