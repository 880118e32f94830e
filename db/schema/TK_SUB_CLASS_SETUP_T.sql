-- TK_SUB_CLASS_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildBusinessClassCountryMapping.cs, TravelPolicyService.cs
create table tk_sub_class_setup_t (
    org_id             numeric,
    b_class_code       varchar,
    premium_rate       numeric,
    short_description  varchar,
    sub_class_code     varchar,
    sub_class_desc     varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
