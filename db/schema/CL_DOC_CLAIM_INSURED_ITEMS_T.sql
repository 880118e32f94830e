-- CL_DOC_CLAIM_INSURED_ITEMS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InsuredLookups.cs, ClaimRegistrationService.cs, DBServiceChildClaimProcessing.cs
create table cl_doc_claim_insured_items_t (
    org_id            numeric,
    branch_id         numeric,
    age               numeric,
    date_of_birth     timestamp(0),
    designation_code  varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    effective_date    timestamp(0),
    first_name        varchar,
    item_no           numeric,
    item_type         varchar,
    joining_date      timestamp(0),
    last_name         varchar,
    product_code      varchar,
    record_type       varchar,
    retirement_date   timestamp(0),
    sub_product_code  numeric,
    takaful_type      varchar
);
