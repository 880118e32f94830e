-- GLAS_DOC_BENEFIT_SALARY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PSS.aspx.cs, DocHeaderUtility.cs, InsuredCalculationService.ItemRecalculation.cs, PostingService.cs
create table glas_doc_benefit_salary_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    benefit_code      numeric,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    max_rate          numeric,
    max_salary        numeric,
    min_rate          numeric,
    min_salary        numeric,
    product_code      varchar,
    rate_type         varchar,
    rate_value        numeric,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
