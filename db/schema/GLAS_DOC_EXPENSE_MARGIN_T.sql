-- GLAS_DOC_EXPENSE_MARGIN_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, PolicyActivationReportGL.aspx.cs, RenewalEndorsementLetter.aspx.cs, uwSheetReport.aspx.cs and 6 more
-- Placed here from unqualified use in joins (table not certain): MARGIN_DESC
create table glas_doc_expense_margin_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    loading_amount     numeric,
    loading_percent    numeric,
    main_product_code  numeric,
    margin_code        numeric,
    margin_desc        varchar,
    product_code       varchar,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
