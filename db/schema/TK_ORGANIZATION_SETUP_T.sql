-- Organisations (columns read on the sign-in path: GetOrgMapping, GetUserBranches, AppSelection).
create table tk_organization_setup_t (
    org_id    numeric,
    org_desc  varchar
);
