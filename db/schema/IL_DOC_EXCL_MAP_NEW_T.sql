-- IL_DOC_EXCL_MAP_NEW_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UnderwritingEntryNewService.cs
create table il_doc_excl_map_new_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    default_tag        varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    endorsement_tag    varchar,
    ex_code            numeric,
    issue_count        varchar,
    main_product_code  numeric,
    notes              varchar,
    process_id         numeric,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
