-- TRAVEL_INSURED_FAMILY_INFO_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicySD.aspx.cs, DBServiceChildTravelPolicy.cs, TravelPolicyService.cs
create table travel_insured_family_info_t (
    org_id            numeric,
    branch_id         numeric,
    date_of_birth     timestamp(0),
    document_number   varchar,
    family_info_code  varchar,
    gender            varchar,
    name              varchar,
    passport_number   varchar,
    policy_number     varchar,
    relation          varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
