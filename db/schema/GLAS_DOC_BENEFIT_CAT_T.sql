-- GLAS_DOC_BENEFIT_CAT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, PSS.aspx.cs, RenewalEndorsementLetter.aspx.cs, ClaimRegistrationService.cs and 4 more
create table glas_doc_benefit_cat_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    benefit_code        numeric,
    category_code       numeric,
    document_no         varchar,
    document_type       varchar,
    document_year       varchar,
    endorsement_no      varchar,
    issue_count         varchar,
    max_rate            numeric,
    min_rate            numeric,
    monthly_max_amount  numeric,
    product_code        varchar,
    rate_type           varchar,
    rate_value          numeric,
    record_type         varchar,
    sub_product_code    numeric,
    takaful_type        varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
