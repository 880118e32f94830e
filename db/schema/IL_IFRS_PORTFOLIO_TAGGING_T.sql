-- IL_IFRS_PORTFOLIO_TAGGING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IFRSPortfolioTaggingService.cs
create table il_ifrs_portfolio_tagging_t (
    org_id        numeric,
    fiscal_year   varchar,
    ifrs17_group  varchar,
    policy_no     varchar,
    sr_no         numeric,
    uw_year       varchar
);
