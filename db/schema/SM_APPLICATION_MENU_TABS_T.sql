-- Tabs inside a menu page (003 ApplicationMenuTabService; UserService.GetMenuTabs).
create table sm_application_menu_tabs_t (
    application_id    numeric,
    menu_id           numeric,
    tab_id            numeric,
    tab_desc          varchar,
    tab_html_id       varchar,
    active            varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
