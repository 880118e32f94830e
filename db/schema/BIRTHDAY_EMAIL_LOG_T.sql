-- BIRTHDAY_EMAIL_LOG_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, BirthdayEmailService.cs
create table birthday_email_log_t (
    org_id           numeric,
    bcc_email        varchar,
    email_body       varchar,
    email_date       timestamp(0),
    email_signature  varchar,
    email_subject    varchar,
    email_to_name    varchar,
    image_name       varchar,
    rec_id           numeric,
    signature2       varchar,
    status           varchar,
    to_email         varchar,
    created_by       varchar,
    creation_date    timestamp(0)
);
