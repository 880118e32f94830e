-- GLAS_CLIENT_EMP_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs
create table glas_client_emp_history_t (
    org_id         numeric,
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    client_code    numeric,
    created_by     varchar,
    creation_date  timestamp(0),
    employment_id  numeric,
    employer_name  varchar,
    designation    varchar,
    from_date      timestamp(0),
    to_date        timestamp(0),
    is_current     varchar
);
