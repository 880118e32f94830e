-- MESSAGE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: MessageImageService.cs, MessageSetupService.cs
create table message_setup_t (
    message_designation  varchar,
    message_end_date     timestamp(0),
    message_id           numeric,
    message_start_date   timestamp(0),
    message_text         varchar,
    message_title        varchar,
    message_type_id      varchar,
    message_url          varchar,
    url10                varchar,
    url2                 varchar,
    url3                 varchar,
    url4                 varchar,
    url5                 varchar,
    url6                 varchar,
    url7                 varchar,
    url8                 varchar,
    url9                 varchar,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
