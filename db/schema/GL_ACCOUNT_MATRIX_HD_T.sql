-- GL_ACCOUNT_MATRIX_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLService.cs, AccountingMatrixService.cs, ZealUploadUtilityService.RidersAndRates.cs
-- Placed here from unqualified use in joins (table not certain): DISPLAY_ORDER
create table gl_account_matrix_hd_t (
    org_id         numeric,
    active         varchar,
    advice_code    varchar,
    display_order  numeric,
    matrix_desc    varchar,
    matrix_id      varchar,
    reversal_tag   varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
