-- GLAS_DOC_EXCULUSION_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, CheckList.aspx.cs, RenewalEndorsementLetter.aspx.cs, ClaimProcessingService.InsuredBenefits.cs and 5 more
create table glas_doc_exculusion_map_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    default_tag       varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    ex_code           numeric,
    issue_count       varchar,
    product_code      varchar,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
