-- IL_DOC_SUM_COVERED_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DocHeaderUtilityILAS.DocumentCreation.cs, DocHeaderUtilityILAS.LookUpColumnsAndStatus.cs, DocHistoryService.cs
create table il_doc_sum_covered_history_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    document_no         varchar,
    document_type       varchar,
    document_year       varchar,
    endorsement_no      varchar,
    issue_count         varchar,
    main_product_code   numeric,
    record_type         varchar,
    remarks             varchar,
    serial_no           numeric,
    sub_product_code    numeric,
    sum_covered         numeric,
    sum_covered_ratio   numeric,
    takaful_type        varchar,
    total_contribution  numeric,
    created_by          varchar,
    creation_date       timestamp(0)
);
