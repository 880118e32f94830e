-- IL_DOC_CLIENT_EDU_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs
create table il_doc_client_edu_history_t (
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    client_code    numeric,
    org_id         numeric,
    branch_id      numeric,
    main_product_code numeric,
    sub_product_code  numeric,
    takaful_type      varchar,
    document_type     varchar,
    record_type       varchar,
    document_year     varchar,
    issue_count       varchar,
    endorsement_no    varchar,
    application_id    varchar,
    document_no       varchar,
    education_id      numeric,
    education_type    varchar,
    degree_name       varchar,
    institution_code  numeric,
    passing_year      numeric,
    passing_grade     varchar,
    passing_gpa       varchar
);
