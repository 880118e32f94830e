-- IL_DOC_MED_DTL_UNDWT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, ReinstatementReq.cs, UnderwritingEntryNewService.cs, UWReportService.MedicalBilling.cs
create table il_doc_med_dtl_undwt_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    completion_date    timestamp(0),
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    item_no            numeric,
    main_product_code  numeric,
    posting_flag       varchar,
    post_by            varchar,
    post_date          timestamp(0),
    process_id         numeric,
    record_type        varchar,
    requirement_notes  varchar,
    req_type_code      numeric,
    serial_no          numeric,
    service_provider   numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    uw_code            varchar,
    uw_status          varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
