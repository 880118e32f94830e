-- GL_ACCOUNT_MATRIX_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, CommonParamsService.cs, FenleRex.WelneLix.Services.DBServiceChildAccountingMatrixSetup.cs, AccountingMatrixService.cs and 5 more
create table gl_account_matrix_dtl_t (
    org_id            numeric,
    coa_code_credit   varchar,
    coa_code_debit    varchar,
    matrix_detail_id  numeric,
    matrix_id         varchar,
    subledger_type    varchar,
    matrix_detail_desc  varchar,
    variable_name     varchar,
    active            varchar,
    subledger_code    varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
