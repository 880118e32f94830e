-- Branches of an organisation (columns read on the sign-in path: GetUserBranches, AppSelection,
-- AdminLTE.Master.GetBranchDescription).
create table tk_branch_setup_t (
    org_id            numeric,
    branch_id         numeric,
    branch_desc       varchar,
    default_currency  varchar,
    default_country   varchar,
    -- columns the rest of the code names (generated from its SQL)
    active             varchar,
    branch_short_code  varchar,
    bu                 varchar
);
