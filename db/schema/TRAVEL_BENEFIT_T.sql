-- TRAVEL_BENEFIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicySD.aspx.cs, CommonParamsTravelService.cs, TravelPolicyService.cs
create table travel_benefit_t (
    org_id             numeric,
    branch_id          numeric,
    benefit_desc       varchar,
    travel_benefit_id  varchar
);
