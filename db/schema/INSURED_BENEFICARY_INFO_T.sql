-- INSURED_BENEFICARY_INFO_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicySD.aspx.cs, DBServiceChildPlanBeneficiary.cs, DBServiceChildTravelPolicy.cs, TravelPolicyService.cs
create table insured_beneficary_info_t (
    org_id                   numeric,
    branch_id                numeric,
    insured_beneficary_code  varchar,
    name                     varchar,
    percentage               numeric,
    policy_number            varchar,
    relation                 varchar,
    created_by               varchar,
    creation_date            timestamp(0),
    last_updated_by          varchar,
    last_update_date         timestamp(0)
);
