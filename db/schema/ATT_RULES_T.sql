-- ATT_RULES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AttendanceRuleService.cs, DBServiceChildAttendanceRules.cs
create table att_rules_t (
    org_id          numeric,
    is_active       varchar,
    week_start_day  varchar,
    -- columns the routines in zz_*.sql use (their SQL builds the column lists at run time)
    rule_id                      numeric,
    weekend_set                  varchar,
    weekend_set_values           varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
