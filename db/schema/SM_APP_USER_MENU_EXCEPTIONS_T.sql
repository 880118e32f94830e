-- Per-user menu includes/excludes (USERID = numeric user id; EXCEPTION_TYPE 'Include' or other).
create table sm_app_user_menu_exceptions_t (
    application_id  numeric,
    userid          numeric,
    menu_id         numeric,
    exception_type  varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
