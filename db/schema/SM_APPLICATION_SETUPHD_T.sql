-- Applications (003 ApplicationSetupHDService; AppSelection.GetAppInfo reads APPLICATION_DESC, BRANCH_REQUIRED).
create table sm_application_setuphd_t (
    application_id    numeric,
    application_desc  varchar,
    app_short_code    varchar,
    active            varchar,
    branch_required   varchar,
    otp_required      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
