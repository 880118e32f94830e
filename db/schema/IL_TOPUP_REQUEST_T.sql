-- IL_TOPUP_REQUEST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TopupAdditionReportForm.aspx.cs, CNICInquiryService.cs, DocAllocationService.cs, DocHeaderUtilityILAS.15.cs and 5 more
create table il_topup_request_t (
    org_id            numeric,
    branch_id         numeric,
    approve_by        varchar,
    approve_date      timestamp(0),
    approve_tag       varchar,
    posting_tag       varchar,
    post_by           varchar,
    post_date         timestamp(0),
    process_by        varchar,
    process_date      timestamp(0),
    process_tag       varchar,
    rejected_by       varchar,
    rejected_date     timestamp(0),
    rejected_tag      varchar,
    request_date      timestamp(0),
    requirement_tag   varchar,
    return_by         varchar,
    return_date       timestamp(0),
    return_tag        varchar,
    submit_flag       varchar,
    topup_amount      numeric,
    topup_desc        varchar,
    topup_doc_no      varchar,
    topup_doc_no_key  varchar,
    top_up_id         numeric,
    transfer_date     timestamp(0),
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
