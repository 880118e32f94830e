-- TK_MORTALITY_RATE_REINSURER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs
create table tk_mortality_rate_reinsurer_t (
    org_id      numeric,
    m_age       numeric,
    m_year      numeric,
    -- columns the routines in zz_*.sql use (their SQL builds the column lists at run time)
    m_id                         numeric,
    m_rate                       numeric
);
