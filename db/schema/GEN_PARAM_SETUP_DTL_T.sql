-- GEN_PARAM_SETUP_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, UserService.cs, TravelPolicyVerification.aspx.cs, BulkPMDPostingService.cs and 182 more
create table gen_param_setup_dtl_t (
    org_id          numeric,
    application_id  numeric,
    abbreviation    varchar,
    active          varchar,
    code            numeric,
    default_tag     varchar,
    description     varchar,
    display_order   numeric,
    mandatory_tag   varchar,
    setup_id        numeric,
    setup_idleft    numeric,
    setup_idwhere   numeric,
    short_code      varchar,
    no_of_years     numeric,
    rate            numeric,
    defaul_tag      varchar,
    remarks         varchar,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
