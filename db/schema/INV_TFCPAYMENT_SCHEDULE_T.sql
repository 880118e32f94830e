-- INV_TFCPAYMENT_SCHEDULE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table inv_tfcpayment_schedule_t (
    org_id                numeric,
    application_id        varchar,
    due_date              timestamp(0),
    from_date             timestamp(0),
    gross_premium         numeric,
    install_no            varchar,
    interest_markup       varchar,
    posted                varchar,
    principal_redemption  varchar,
    rate                  numeric,
    total_amount          numeric,
    transaction_no        varchar,
    withholding_tax       varchar,
    zakat                 varchar
);
