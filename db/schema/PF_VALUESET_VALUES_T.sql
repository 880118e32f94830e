-- PF_VALUESET_VALUES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ProposalReportGBA.aspx.cs, CommonParamsService.cs, ZealUploadUtilityService.AgenciesAndRequirements.cs and 3 more
create table pf_valueset_values_t (
    active       varchar,
    valueset_id  varchar,
    value_desc   varchar,
    value_id     numeric,
    value_score  numeric
);
