-- IL_DOC_INST_RIDERS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DocAllocationService.InstallmentCreation.cs, DocAllocationService.InstallmentCalculation.cs, DocAllocationService.FoundChecks.cs and 1 more
create table il_doc_inst_riders_t (
    org_id                      numeric,
    branch_id                   numeric,
    application_id              varchar,
    basic_contribution_modal    numeric,
    benefit_code                numeric,
    document_no                 varchar,
    document_type               varchar,
    document_year               varchar,
    endorsement_no              varchar,
    installment_no              numeric,
    issue_count                 varchar,
    loading_contribution_modal  numeric,
    main_product_code           numeric,
    record_type                 varchar,
    sub_product_code            numeric,
    takaful_type                varchar,
    total_contribution_modal    numeric,
    created_by                  varchar,
    creation_date               timestamp(0)
);
