-- IL_UNDWT_AUTH_MATRIX_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UnderwritingAuthorityMatrixService.cs
create table il_undwt_auth_matrix_hist_t (
    org_id          numeric,
    application_id  varchar,
    serial_no       numeric,
    username        varchar
);
