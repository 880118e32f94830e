-- PLAN_BENEFIT_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicySD.aspx.cs, CommonParamsTravelService.cs, DBServiceChildPlanBenefitMapping.cs, TravelPolicyService.cs
create table plan_benefit_mapping_t (
    org_id             numeric,
    branch_id          numeric,
    benefit_limit      numeric,
    benefit_type       varchar,
    display_order      numeric,
    pb_map_id          varchar,
    tp_id              numeric,
    travel_benefit_id  varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
