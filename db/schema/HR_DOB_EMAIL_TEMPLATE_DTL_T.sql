-- HR_DOB_EMAIL_TEMPLATE_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BirthdayEmailService.cs
create table hr_dob_email_template_dtl_t (
    org_id             numeric,
    email_id           varchar,
    image_description  varchar,
    image_upload_path  varchar
);
