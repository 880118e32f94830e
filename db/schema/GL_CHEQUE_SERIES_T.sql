-- GL_CHEQUE_SERIES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildVoucherDetail.cs, ZealUploadUtilityService.TaxAndBank.cs, ZealUploadUtilityService.AccountsClientsOccupations.cs and 1 more
create table gl_cheque_series_t (
    org_id                numeric,
    account_code          varchar,
    active                varchar,
    bank_code             numeric,
    branch_code           varchar,
    cheque_series_no      numeric,
    current_no            varchar,
    effecitve_end_date    timestamp(0),
    effecitve_start_date  timestamp(0),
    ending_no             varchar,
    starting_no           varchar,
    voucher_code          varchar,
    effecitve_date        timestamp(0),
    created_by            varchar,
    creation_date         timestamp(0)
);
