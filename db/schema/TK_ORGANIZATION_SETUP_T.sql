-- Organisations (columns read on the sign-in path: GetOrgMapping, GetUserBranches, AppSelection).
create table tk_organization_setup_t (
    org_id    numeric,
    org_desc  varchar,
    -- columns the rest of the code names (generated from its SQL)
    active                 varchar,
    age_difference         varchar,
    email                  varchar,
    logo_image             varchar,
    organization_address   varchar,
    organization_address2  varchar,
    other_lang_org_desc    varchar,
    phonenumber            varchar,
    uan                    varchar,
    value                  varchar,
    website                varchar
);
