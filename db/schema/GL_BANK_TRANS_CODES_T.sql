-- GL_BANK_TRANS_CODES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs
create table gl_bank_trans_codes_t (
    org_id                numeric,
    bank_code             numeric,
    description           varchar,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    serial_no             numeric,
    transaction_code      varchar,
    transaction_type      varchar
);
