-- Roles of a user in an application (USERID = numeric user id); a role counts from ROLE_START_DATE
-- until ROLE_END_DATE (null: no end).
create table sm_user_role_mapping_t (
    application_id   numeric,
    userid           numeric,
    role_id          numeric,
    role_start_date  timestamp(0),
    role_end_date    timestamp(0),
    created_by       varchar,
    creation_date    timestamp(0)
);
