-- IL_CONSENT_OTP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DigitalConsentService.cs
create table il_consent_otp (
    org_id      numeric,
    rec_id      numeric,
    auth_code   varchar,
    status      varchar,
    email_otp_code  varchar,
    sim_otp_code  varchar
);
