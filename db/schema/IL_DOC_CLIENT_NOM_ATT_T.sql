-- IL_DOC_CLIENT_NOM_ATT_T: a table of the proposal's tables that DocHeaderUtilityILAS.GetProposalTables names and CreateDocument copies
-- from one document to the next (revision, conversion to policy); the code reads none of its columns by name: the
-- document's keys, a serial number and the audit columns the copy writes.
create table il_doc_client_nom_att_t (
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
