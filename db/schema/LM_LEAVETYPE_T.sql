-- LM_LEAVETYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildLeaveRequest.cs, DBServiceChildLeaveType.cs, HierarchyTypeService.cs and 5 more
create table lm_leavetype_t (
    org_id          numeric,
    applicability   varchar,
    consecutive     varchar,
    exception_code  varchar,
    frequency       varchar,
    leavetype_id    numeric,
    max_leaves      numeric,
    min_leaves      numeric,
    name            varchar,
    type            varchar,
    consecutive_values varchar,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by varchar,
    last_update_date timestamp(0)
);
