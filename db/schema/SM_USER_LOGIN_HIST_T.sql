-- One row per sign-in attempt (UserService.InsertUserLoginHistory; STATUS_TAG 'S' success, 'E' error).
create table sm_user_login_hist_t (
    serial_no       numeric,
    username        varchar,
    password        varchar,
    ip_address      varchar,
    other_info      varchar,
    status_tag      varchar,
    status_message  varchar,
    creation_date   timestamp(0)
);
