-- IL_DOC_MED_DTL_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, CustomerApiService.RequirementsAccountStatement.cs, CustomerApiService.cs, PostingServiceILAS.cs and 1 more
create table il_doc_med_dtl_hist_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    complete_date       timestamp(0),
    document_no         varchar,
    document_type       varchar,
    document_year       varchar,
    endorsement_no      varchar,
    file_attached       varchar,
    history_remarks     varchar,
    issue_count         varchar,
    item_no             numeric,
    main_product_code   numeric,
    recieved_date       timestamp(0),
    record_type         varchar,
    remarks             varchar,
    requirement_number  varchar,
    serial_no           numeric,
    sub_product_code    numeric,
    takaful_type        varchar,
    test_date           timestamp(0),
    uw_code             numeric,
    uw_detail_srno      varchar,
    uw_dtl_code         varchar,
    uw_status           varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
