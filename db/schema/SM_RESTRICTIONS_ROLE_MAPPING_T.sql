-- Other restrictions of a role (UserService.GetOtherRestrictions, read by the master layout).
create table sm_restrictions_role_mapping_t (
    application_id     numeric,
    role_id            numeric,
    restriction_id     numeric,
    restriction_value  varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
