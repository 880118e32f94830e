-- INV_TFCENTRY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table inv_tfcentry_t (
    org_id                numeric,
    application_id        varchar,
    company_code          varchar,
    interest_frequency    varchar,
    interest_rate         numeric,
    interest_type         varchar,
    issue_date            timestamp(0),
    maturity_date         timestamp(0),
    principal_redemption  varchar,
    redemption_frequency  varchar,
    tenure                varchar,
    total_amount          numeric,
    transaction_no        varchar
);
