-- TK_ILL_ADHOC_CLIENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IllustrationService.RiderCalculation.cs, IllustrationService.ContributionAndLoadings.cs, DBServiceChildPOSCreate.cs
create table tk_ill_adhoc_client_t (
    org_id            numeric,
    cnic_expiry_date  timestamp(0),
    cnic_issue_date   timestamp(0),
    cnic_no           varchar,
    dob               timestamp(0),
    gender            varchar,
    last_name         varchar,
    middle_name       varchar,
    mobile_no         varchar,
    name              varchar,
    title             numeric,
    client_code       numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
