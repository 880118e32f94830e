-- GL_BALANCES_SUBLEDGER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportsService.SLReportData.cs
create table gl_balances_subledger_t (
    org_id            numeric,
    branch_id         numeric,
    coa_code          varchar,
    cost_center_code  varchar,
    credit_base_curr  numeric,
    debit_base_curr   numeric,
    fiscal_year       varchar,
    period_no         varchar,
    sl_code           varchar,
    sl_type           varchar
);
