-- GLAS_CLIENT_FAMILY_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs
create table glas_client_family_hist_t (
    org_id         numeric,
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    client_code    numeric,
    created_by     varchar,
    creation_date  timestamp(0),
    person_id      numeric,
    person_name    varchar,
    relation_code  numeric,
    age            numeric,
    cause_of_death varchar,
    age_at_death   numeric,
    died_tag       varchar
);
