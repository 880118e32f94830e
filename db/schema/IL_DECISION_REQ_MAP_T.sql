-- IL_DECISION_REQ_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UnderwritingMedicalRequirementsService.cs, DecisionSetupService.cs, UnderwritingEntryNewService.cs, UnderwritingEntryService.cs
create table il_decision_req_map_t (
    org_id         numeric,
    decision_code  numeric,
    req_code       numeric,
    req_type_code  numeric
);
