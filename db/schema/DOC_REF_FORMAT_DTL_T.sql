-- DOC_REF_FORMAT_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocumentReferenceService.cs, ZealUploadUtilityService.AccountsClientsOccupations.cs, NumberGenerationService.cs, DocumentReferenceService.cs and 1 more
create table doc_ref_format_dtl_t (
    org_id            numeric,
    code              varchar,
    display_order     numeric,
    doc_ref_id        numeric,
    expression_type   varchar,
    expression_value  varchar,
    app_id            varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
