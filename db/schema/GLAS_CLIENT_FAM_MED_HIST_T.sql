-- GLAS_CLIENT_FAM_MED_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs
create table glas_client_fam_med_hist_t (
    org_id         numeric,
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    client_code    numeric,
    created_by     varchar,
    creation_date  timestamp(0),
    person_id      numeric,
    med_serial_no  numeric,
    disease_code   numeric,
    notes          varchar
);
