-- MED_EXPENSE_CODE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildMedicalExpenseCode.cs, ZealUploadUtilityService.RidersAndRates.cs
create table med_expense_code_setup_t (
    org_id            numeric,
    med_expense_code  numeric,
    title             varchar,
    short_name        varchar,
    display_order     varchar,
    description       varchar,
    active            varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
