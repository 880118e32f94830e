-- GEN_PARAM_SETUPHD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, TravelPolicyVerification.aspx.cs, BulkPMDPostingService.cs, ADNTPSS.aspx.cs and 176 more
-- Placed here from unqualified use in joins (table not certain): N, R
create table gen_param_setuphd_t (
    org_id          numeric,
    application_id  numeric,
    active          varchar,
    n               varchar,
    org_idleft      varchar,
    r               varchar,
    setup_id        numeric,
    setup_name      varchar
);
