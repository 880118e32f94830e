-- GLAS_CLIENT_IMMUNE_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs
create table glas_client_immune_hist_t (
    org_id         numeric,
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    client_code    numeric,
    created_by     varchar,
    creation_date  timestamp(0),
    immunization_id numeric,
    immunization_type varchar,
    immunization_date timestamp(0),
    immunization_dose varchar
);
