-- REC_REFERAL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReferralService.cs
create table rec_referal_t (
    org_id        numeric,
    first_name    varchar,
    jobposting    varchar,
    last_name     varchar,
    referred_by   varchar,
    relationship  varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    middle_name  varchar,
    email  varchar,
    cnic  varchar,
    father_name  varchar,
    mobile  varchar
);
