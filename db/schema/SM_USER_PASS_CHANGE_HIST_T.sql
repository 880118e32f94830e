-- Password changes (UserService.InsertPasswordChangeHistory).
create table sm_user_pass_change_hist_t (
    serial_no      numeric,
    username       varchar,
    password       varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
