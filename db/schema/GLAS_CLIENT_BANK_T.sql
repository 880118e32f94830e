-- GLAS_CLIENT_BANK_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.cs, DocUtilityOp.ILAS.cs
create table glas_client_bank_t (
    org_id         numeric,
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    active         varchar,
    bank_code      numeric,
    branch_code    varchar,
    client_code    numeric,
    created_by     varchar,
    creation_date  timestamp(0),
    serial_no      numeric,
    account_no     varchar
);
