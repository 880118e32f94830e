-- GLAS_DOC_MED_DTL_CHLD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CounterLetter.aspx.cs, DeclinedFCL.aspx.cs, DeclinedLetter.aspx.cs, DoctorSupport.aspx.cs and 7 more
create table glas_doc_med_dtl_chld_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    file_attached     varchar,
    issue_count       varchar,
    item_no           numeric,
    product_code      varchar,
    record_type       varchar,
    remarks           varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    uw_code           numeric,
    uw_dtl_code       numeric,
    uw_status         varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
