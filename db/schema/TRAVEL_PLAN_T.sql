-- TRAVEL_PLAN_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicyVerification.aspx.cs, TravelPolicySD.aspx.cs, TravelPolicyInvoiceReport.aspx.cs, DBServiceChildTravelPolicy.cs and 2 more
create table travel_plan_t (
    org_id                numeric,
    branch_id             numeric,
    age_from              numeric,
    age_from_type         varchar,
    age_to                numeric,
    geographical_mapping  varchar,
    plan_name             varchar,
    tp_id                 numeric
);
