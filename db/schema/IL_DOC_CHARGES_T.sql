-- IL_DOC_CHARGES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHeaderUtilityILAS.cs, PostingServiceILAS.cs, ProposalEntryService.CloneAndCharges.cs, UWReportService.DBRUnderwriting.cs and 1 more
create table il_doc_charges_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    auto_insert        varchar,
    charges_amount     numeric,
    charge_code        numeric,
    charge_rate        numeric,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
