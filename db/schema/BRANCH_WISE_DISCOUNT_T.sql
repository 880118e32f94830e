-- BRANCH_WISE_DISCOUNT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHeaderUtility.cs, DocumentEntryService.cs, InsuredCalculationService.BenefitInstallments.cs, ZealUploadUtilityService.MappingsAndInsuredItems.cs
create table branch_wise_discount_t (
    org_id                   numeric,
    branch_id                numeric,
    application_id           varchar,
    branch_code              varchar,
    document_no              varchar,
    document_type            varchar,
    document_year            varchar,
    endorsement_no           varchar,
    issue_count              varchar,
    product_code             varchar,
    record_type              varchar,
    special_discount         numeric,
    special_discount_amount  numeric,
    sub_product_code         numeric,
    takaful_type             varchar,
    created_by               varchar,
    creation_date            timestamp(0)
);
