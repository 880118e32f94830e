-- TK_ILL_DOC_CBC_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, DocUtilityOp.ILAS.cs, ProposalEntryService.HoldReleaseAndCBC.cs, ProposalEntryViewerService.cs and 5 more
create table tk_ill_doc_cbc_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    cbc_reason_code    varchar,
    cbc_status_code    numeric,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    file_path          varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    remarks            varchar,
    reminder_date      timestamp(0),
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
