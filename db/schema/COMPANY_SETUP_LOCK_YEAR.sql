-- COMPANY_SETUP_LOCK_YEAR: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: Shariah_Audit_Report_history.2.aspx.cs
-- The code names it in its own schema: xbrl.company_setup_lock_year.
create schema if not exists xbrl;
create table xbrl.company_setup_lock_year (
    verified_date  timestamp(0)
);
