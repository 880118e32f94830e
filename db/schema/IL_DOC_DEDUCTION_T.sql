-- IL_DOC_DEDUCTION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHeaderUtilityILAS.FillHeaderAndTotals.cs, ProposalEntryService.CloneAndCharges.cs, UWReportService.OFLP.cs
create table il_doc_deduction_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    charges_to         numeric,
    deduction_amount   numeric,
    deduction_type     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
