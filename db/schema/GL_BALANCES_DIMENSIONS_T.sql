-- GL_BALANCES_DIMENSIONS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportsService.FlashAndLedger.cs
create table gl_balances_dimensions_t (
    org_id            numeric,
    agent             varchar,
    bu                varchar,
    channel           varchar,
    claim_no          varchar,
    cost_center_code  varchar,
    employee          varchar,
    fiscal_year       varchar,
    lob               varchar,
    location          varchar,
    period_no         varchar,
    policy_no         varchar,
    -- columns the routines in zz_*.sql use (their SQL builds the column lists at run time)
    coa_code                     varchar,
    debit_base_curr              numeric,
    credit_base_curr             numeric
);
