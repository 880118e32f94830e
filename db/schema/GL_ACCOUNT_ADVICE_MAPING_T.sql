-- GL_ACCOUNT_ADVICE_MAPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, ZealUploadUtilityService.TaxAndBank.cs
create table gl_account_advice_maping_t (
    org_id        numeric,
    account_code  varchar,
    active        varchar,
    bank_code     numeric,
    branch_code   varchar,
    voucher_code  varchar
);
