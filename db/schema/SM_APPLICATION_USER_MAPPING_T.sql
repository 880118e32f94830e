-- Applications a user may open (USERID = numeric user id). Checked at sign-in and by AppSelection.
create table sm_application_user_mapping_t (
    application_id  numeric,
    userid          numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
