-- GL_BANK_ACCOUNT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPrintGL.aspx.cs, BulkPROR.aspx.cs, BulkORReport.aspx.cs, ProvisionalReport.aspx.cs and 21 more
create table gl_bank_account_t (
    org_id             numeric,
    account_code       varchar,
    account_status     varchar,
    account_title      varchar,
    account_type       varchar,
    bank_account_code  varchar,
    bank_account_type  varchar,
    bank_code          numeric,
    branch_code        varchar,
    coa_code           varchar,
    iban               varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
