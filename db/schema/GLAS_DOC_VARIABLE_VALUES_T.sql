-- GLAS_DOC_VARIABLE_VALUES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, PostingService.cs, PostingServiceILAS.cs
create table glas_doc_variable_values_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    product_code       varchar,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    variable_name      varchar,
    variable_value     numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
