-- PROVISIONAL_RECEIPT_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPrintGL.aspx.cs, CommonParamsGLService.cs, DBServiceChildProvisionalReceipt.cs, DBServiceChildProvisionalReceiptSingleHeader.cs and 5 more
create table provisional_receipt_detail_t (
    org_id                numeric,
    branch_id             numeric,
    advance_amount        numeric,
    batch_no              numeric,
    document_no           varchar,
    document_type         varchar,
    endorsement_no        varchar,
    gdh_doc_reference_no  varchar,
    gdh_gross_premium     numeric,
    issue_count           varchar,
    master_ref_no         varchar,
    pr_month              varchar,
    pr_year               varchar,
    receipt_no            numeric,
    received_amount       numeric,
    s_no                  numeric
);
