-- GLAS_DOC_MED_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DoctorSupport.aspx.cs, ListofPendingMember.aspx.cs, MedicalBillingReportGL.aspx.cs, PendingReqLetter.aspx.cs and 14 more
create table glas_doc_med_dtl_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    completion_date   timestamp(0),
    display_order     numeric,
    display_orderand  varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    item_no           numeric,
    product_code      varchar,
    record_type       varchar,
    service_provider  numeric,
    sub_product_code  numeric,
    takaful_type      varchar,
    uw_code           numeric,
    uw_status         varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
