-- GLAS_CLIENT_EDU_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs
create table glas_client_edu_history_t (
    org_id         numeric,
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    client_code    numeric,
    created_by     varchar,
    creation_date  timestamp(0),
    education_id   numeric,
    education_type varchar,
    degree_name    varchar,
    institution_code numeric,
    passing_year     numeric,
    passing_grade    varchar,
    passing_gpa      varchar
);
