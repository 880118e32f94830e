-- IL_DOC_CLIENT_ANNX_04_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: Annexture02.aspx.cs
-- Placed here from unqualified use in joins (table not certain): C, D, IL_DOC_CLIENT_PERS_INFO_T, IL_DOC_HEADER_T
create table il_doc_client_annx_04_t (
    org_id                     numeric,
    branch_id                  numeric,
    application_id             varchar,
    c                          varchar,
    d                          varchar,
    document_no                varchar,
    document_type              varchar,
    document_year              varchar,
    endorsement_no             varchar,
    il_doc_client_pers_info_t  varchar,
    il_doc_header_t            varchar,
    issue_count                varchar,
    main_product_code          numeric,
    record_type                varchar,
    sub_product_code           numeric,
    takaful_type               varchar,
    created_by                 varchar,
    creation_date              timestamp(0)
);
