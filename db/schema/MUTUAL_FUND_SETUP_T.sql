-- MUTUAL_FUND_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table mutual_fund_setup_t (
    fund_id     varchar,
    fund_name   varchar
);
