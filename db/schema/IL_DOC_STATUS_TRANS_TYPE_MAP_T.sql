-- IL_DOC_STATUS_TRANS_TYPE_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.ChecklistsAndStatuses.cs, DocAllocationService.AccountingProcess.cs, TransactionTypeService.cs
create table il_doc_status_trans_type_map_t (
    org_id            numeric,
    status_code       numeric,
    transaction_type  varchar,
    active            varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
