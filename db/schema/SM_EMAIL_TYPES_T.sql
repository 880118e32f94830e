-- Sender account per e-mail type (001 ZealMessageUtility.GetEmailCredentials; EMAIL_PWD is encrypted).
create table sm_email_types_t (
    type_id      numeric,
    email        varchar,
    email_pwd    varchar,
    smtp_server  varchar,
    smtp_port    varchar,
    email_to     varchar,
    email_cc     varchar,
    email_bcc    varchar
);
