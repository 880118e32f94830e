-- IL_IFRS17_GROUP_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, IFRSPortfolioTaggingService.cs
create table il_ifrs17_group_setup_t (
    org_id       numeric,
    code         numeric,
    description  varchar
);
