-- HR_DOB_EMAIL_TEMPLATE_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BirthdayEmailService.cs, BirthdayGreetingService.cs, DBServiceChildBirthdayGreetingService.cs
create table hr_dob_email_template_hd_t (
    org_id             numeric,
    active             varchar,
    email_body         varchar,
    email_description  varchar,
    email_id           varchar,
    email_subject      varchar,
    signature          varchar,
    signature2         varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
