-- IL_DOC_CLIENT_ANNX_03_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildAnnexture04.cs
-- The code names no column of it: its columns are built at run time (copied or uploaded); the proposal copy
-- (DocHeaderUtilityILAS.CreateDocument) needs the document's keys and its audit columns.
create table il_doc_client_annx_03_t (
    org_id             numeric,
    branch_id          numeric,
    main_product_code  numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    document_type      varchar,
    record_type        varchar,
    document_year      varchar,
    issue_count        varchar,
    endorsement_no     varchar,
    application_id     varchar,
    document_no        varchar,
    serial_no          numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
