-- IL_TRANS_TYPE_MATRIX_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AccountingMatrixService.cs, DocAllocationService.AccountingProcess.cs, TransactionTypeService.cs
create table il_trans_type_matrix_map_t (
    org_id            numeric,
    application_id    varchar,
    execution_order   varchar,
    fund_wise_tag     varchar,
    matrix_id         varchar,
    takaful_type      varchar,
    transaction_type  varchar
);
