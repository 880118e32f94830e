-- GL_ACCOUNT_MATRIX_SL_VALUES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, PostingService.cs, DocAllocationService.FoundChecks.cs, PostingServiceILAS.cs
create table gl_account_matrix_sl_values_t (
    org_id            numeric,
    matrix_detail_id  numeric,
    matrix_id         varchar,
    ref_key           varchar,
    sl_code           varchar,
    sl_type           varchar,
    variable_name     varchar,
    variable_value    numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
