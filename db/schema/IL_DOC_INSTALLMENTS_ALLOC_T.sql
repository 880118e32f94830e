-- IL_DOC_INSTALLMENTS_ALLOC_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, BulkGBAPSS.aspx.cs, BussinessProgressReport.aspx.cs, ContributionPaymentHistory.aspx.cs and 50 more
create table il_doc_installments_alloc_t (
    org_id                    numeric,
    branch_id                 numeric,
    application_id            varchar,
    basic_contribution_modal  numeric,
    document_no               varchar,
    document_type             varchar,
    document_year             varchar,
    due_date                  timestamp(0),
    endorsement_no            varchar,
    installment_days          numeric,
    installment_no            numeric,
    installment_type          varchar,
    installment_year          numeric,
    issue_count               varchar,
    main_product_code         numeric,
    period_end_date           timestamp(0),
    posting_tag               varchar,
    post_date                 timestamp(0),
    post_user                 varchar,
    record_type               varchar,
    rider_contribution_modal  numeric,
    sub_product_code          numeric,
    sum_covered               numeric,
    takaful_type              varchar,
    total_contribution_modal  numeric,
    waived_tag                varchar,
    wakala_amount             numeric,
    created_by                varchar,
    creation_date             timestamp(0)
);
