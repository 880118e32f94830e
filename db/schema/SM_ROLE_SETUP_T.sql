-- Roles of an application, with validity dates (003 RoleSetupService; menu queries skip ended roles).
create table sm_role_setup_t (
    role_id           numeric,
    role_desc         varchar,
    active            varchar,
    application_id    numeric,
    role_start_date   timestamp(0),
    role_end_date     timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
