-- CURRENCY_RATES_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: KnockOffPaymentService.cs, PFCurrencyService.cs
create table currency_rates_history_t (
    base_currency  varchar,
    currency_code  varchar,
    currency_date  varchar,
    unit_per_usd   varchar,
    usd_per_unit   varchar
);
