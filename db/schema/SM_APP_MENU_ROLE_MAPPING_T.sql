-- Menu rights of a role (003 ApplicationMenuRoleMappingService; UserService.GetUserMenu, GetDefaultMenu).
create table sm_app_menu_role_mapping_t (
    application_id    numeric,
    role_id           numeric,
    menu_id           numeric,
    control_view      varchar,
    control_add       varchar,
    control_update    varchar,
    control_delete    varchar,
    control_verify    varchar,
    control_approve   varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
