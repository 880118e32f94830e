-- Menu entries of an application (003 ApplicationMenuService; UserService.GetUserMenu, GetDefaultMenu,
-- GetFavouriteLinks). PARENT_MENU_ID null marks a top-level entry. MENU_URL is relative to the web root.
create table sm_application_menu_t (
    application_id        numeric,
    menu_id               numeric,
    menu_desc             varchar,
    menu_desc_detail      varchar,
    menu_url              varchar,
    menu_controller_name  varchar,
    menu_action_name      varchar,
    menu_icon             varchar,
    menu_type             varchar,
    parent_menu_id        numeric,
    display_order         numeric,
    active                varchar,
    default_menu          varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
