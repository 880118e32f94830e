-- CUSTOM_FORM_FIELDS_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, CustomFormService.cs, EmployeeFormService.cs
create table custom_form_fields_mapping_t (
    admin_editable        varchar,
    admin_use_only        varchar,
    attachment_by_user    varchar,
    display_order         numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    field_id              numeric,
    field_mandatory       varchar,
    field_type            numeric,
    form_id               numeric,
    order_sequence        numeric,
    value_set_id          numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
