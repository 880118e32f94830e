-- IL_DOC_MED_DTL_HIST_UND_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, UnderwritingEntryNewService.cs
create table il_doc_med_dtl_hist_und_t (
    org_id              numeric,
    branch_id           numeric,
    complete_date       timestamp(0),
    file_attached       varchar,
    history_remarks     varchar,
    item_no             numeric,
    process_id          numeric,
    recieved_date       timestamp(0),
    remarks             varchar,
    requirement_number  varchar,
    serial_no           numeric,
    test_date           timestamp(0),
    uw_code             varchar,
    uw_detail_srno      varchar,
    uw_dtl_code         varchar,
    uw_status           varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    main_product_code   numeric,
    sub_product_code    numeric,
    takaful_type        varchar,
    document_type       varchar,
    document_no         varchar,
    record_type         varchar,
    document_year       varchar,
    issue_count         varchar,
    endorsement_no      varchar,
    application_id      varchar
);
