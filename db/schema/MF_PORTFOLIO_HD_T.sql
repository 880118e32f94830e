-- MF_PORTFOLIO_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table mf_portfolio_hd_t (
    org_id          numeric,
    company_code    varchar,
    mutual_fund_id  varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
