-- TK_ILL_DOC_FAP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHeaderUtilityILAS.PersonalInfoAndLoadings.cs
create table tk_ill_doc_fap (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    fap_amount         numeric,
    fap_year           numeric,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
