-- TRAVEL_PLAN_PRICE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicySD.aspx.cs, TravelPolicyService.cs
create table travel_plan_price_t (
    org_id               numeric,
    branch_id            numeric,
    family_price         numeric,
    individual_price     numeric,
    nm_of_days           numeric,
    tp_id                numeric,
    travel_plan_price_t  varchar,
    trip_type            varchar
);
