-- IL_DOC_ATTACH_UNDWT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UnderwritingEntryNewService.cs
create table il_doc_attach_undwt_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    attachment_code    numeric,
    attachment_desc    varchar,
    attachment_type    varchar,
    document_for       varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    file_path          varchar,
    issue_count        varchar,
    main_product_code  numeric,
    process_id         numeric,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
