-- Primary role of a user per application (UserService.GetDefaultMenu with RoleWiseDefault).
create table sm_user_primary_role_mapping_t (
    userid          numeric,
    application_id  numeric,
    role_id         numeric
);
